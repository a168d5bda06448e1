using UnityEngine;

/// <summary>
/// Formatted Debug.Log/LogError and short texts for log lines (positions, objects, byte counts).
/// </summary>
public static class XDebug
{
	public static void Log(string fmt, params object[] args)
	{
		Debug.Log(Text(fmt, args));
	}

	public static void LogError(string fmt, params object[] args)
	{
		Debug.LogError(Text(fmt, args));
	}

	/// <summary>
	/// A Vector3 or a Component's position; full adds two decimals and, for a Component, its
	/// hierarchy path and whether it is active.
	/// </summary>
	public static string Format(object o, bool full = true)
	{
		if (o is Vector3)
		{
			Vector3 v = (Vector3)o;
			return string.Format(full ? "({0:0.00}, {1:0.00}, {2:0.00})" : "({0:0}, {1:0}, {2:0})", v.x, v.y, v.z);
		}
		Component c = o as Component;
		if (c == null)
		{
			return o == null ? "null" : o.ToString();
		}
		string position = Format(c.transform.position, full);
		return full ? string.Format("{0} active={1} at {2}", c.GetHierarchy(), c.gameObject.activeInHierarchy, position) : position;
	}

	public static string LengthOf(byte[] bytes)
	{
		return bytes == null ? "null" : bytes.Length.ToString();
	}

	static string Text(string fmt, object[] args)
	{
		return args == null || args.Length == 0 ? fmt : string.Format(fmt, args);
	}
}
