using UnityEngine;

/// <summary>
/// Marks a button of the language page with the language code it selects (e.g. "en").
/// </summary>
public class LocalizationLangButton : MonoBehaviour
{
	public string Language;
}
