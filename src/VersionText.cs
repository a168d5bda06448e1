using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Model;

public class VersionText : MonoBehaviour
{
	public Text text;
	public string LocalizationToken;
	private string version;

	void Start () 
	{
		// A missing version shows as "?.?"; the localized format must contain a {0} slot.
		this.version = (string)Storage.GameConfig.GameVersion;
		this.Print();
	}

	/// <summary>
	/// Subscription is paired with OnEnable and OnDisable; a label that was disabled during a
	/// language change prints itself again when it is enabled.
	/// </summary>
	void OnEnable () 
	{
		UIRoot.OnLanguageChange += this.Print;
		this.Print();
	}

	void OnDisable ()
	{
		UIRoot.OnLanguageChange -= this.Print;
	}

	void Print()
	{
		var format = Localization.Get(this.LocalizationToken);
		this.text.text = string.Format(format, string.IsNullOrEmpty(this.version) ? "?.?" : this.version);
	}
}
