using System;
using System.Globalization;

namespace GALTARIO.Common
{
	/// <summary>
	/// The values behind the ResKeys. Their table is not part of the sources, so a key stands for
	/// its own name: the same on every run, so what is saved with it loads again. TLoader's loaders
	/// are public fields, so a build with the table puts its own in their place.
	/// </summary>
	public static class ResValue
	{
		public static T Get<T>(ResKey key)
		{
			return (T)Convert.ChangeType(key.ToString(), typeof(T), CultureInfo.InvariantCulture);
		}
	}
}
