using UnityEngine;
using GALTARIO.Common.Unity;

namespace GALTARIO.Common.Controller
{
	/// <summary>
	/// The one place the controllers read input from, by Unity input name; this base reads Unity's
	/// Input, and a subclass answers from another source.
	/// </summary>
	public class InputProvider : UnitySingleton<InputProvider>
	{
		public virtual float GetAxis(string name)
		{
			return Input.GetAxis(name);
		}

		public virtual bool GetButton(string name)
		{
			return Input.GetButton(name);
		}

		public virtual bool GetButtonDown(string name)
		{
			return Input.GetButtonDown(name);
		}
	}
}
