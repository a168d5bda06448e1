/*
 * Small GameObject, Component and Transform helpers for logging names and hierarchy paths, reading
 * the active flag, casting to RectTransform and fetching or adding a component.
 */
using System.Text;
using UnityEngine;

public static class GaltarioExtensions
{
    public static string GetIDX(this GameObject gameObject)
	{
		// Hex text of the absolute instance id; for example, id -1234 gives "4D2".
		return Mathf.Abs(gameObject.GetInstanceID()).ToString("X");
	}


    public static string GetName(this GameObject gameObject)
    {
        if (gameObject == null)
        {
            return string.Empty;
        }

        return gameObject.name;
    }

    public static string GetHierarchy (this Component component)
    {
        if (component == null)
        {
            return string.Empty;
        }
        return GetHierarchy(component.gameObject);
    }

    public static string GetHierarchy (this GameObject gameObject)
    {
        if (gameObject == null)
        {
            return string.Empty;
        }

        // A root object returns its bare name without building a string.
        if (gameObject.transform.parent == null)
        {
            return gameObject.name;
        }

        var sb = new StringBuilder(gameObject.name);
        // Walks up through the parents, reassigning only the local parameter, and prefixes each
        // parent's name and a backslash, so Button under Panel under Canvas becomes
        // Canvas\Panel\Button.
        while (gameObject.transform.parent != null)
        {
            gameObject = gameObject.transform.parent.gameObject;
            sb.Insert(0, '\\').Insert(0, gameObject.name);
        }

        return sb.ToString();
    }

    /// <summary>
    /// The object's own active flag (activeSelf), the getter that goes with SetActive.
    /// </summary>
    public static bool GetActive(this GameObject gameObject)
    {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// The transform as a RectTransform, or null when it is a plain Transform.
    /// </summary>
    public static RectTransform rectTransform(this Transform transform)
    {
        return transform as RectTransform;
    }

    public static T AddOrCreate<T>(this GameObject parent) where T : Component
    {
        // Returns the component of type T already on the object, or adds a new one;
        // P2PMessenger.Create uses this to reuse a messenger that is already attached.
        T result = parent.GetComponent<T>();
        if (result == null)
        {
            result = parent.AddComponent<T>();
        }
        return result;
    }
}
