/*
 * A Text label that shows a model property through Format or a localization token, in upper case.
 * Init, run from Awake, sets Format to "{0}" when it is empty. If a token is set, Init also
 * subscribes to UIRoot.OnLanguageChange and localizes at once. OnEnable and OnDisable renew and
 * drop that subscription. LocalizeLabel rebuilds Format from the token and redraws from the
 * context or from arguments.
 */
namespace GALTARIO.Common.UI.SmartUI {
	using UnityEngine;
	using UnityEngine.UI;
	
	using GALTARIO.Common.Model;

	[RequireComponent(typeof(Text))]
	public class SmartLabel : SmartComponent {
		private bool _hasToken;
		
		protected Text _label;
		public string Format;
		public string LocalizationToken;
		/// <summary>
		/// Filled into the localized text when there is no context.
		/// </summary>
		public object[] arguments;

		protected override void Awake() {
			base.Awake();
			Init();
		}
		
		protected override void OnPropertyChange(ObservableProperty property) {
			if (CanRead && _label != null) {
				_label.text = FormatAndLocalize(property.Value).ToUpper();
			}
		}
		
		protected override void OnSetContext() {
			if (_label == null) {
				Init();
			}
			
			object obj = _context.Get(PropertyOfModel);
			// A null property value logs an error and leaves the text unchanged.
			if (CanRead && obj != null && _label != null) {
				_label.text = FormatAndLocalize(_context.Get(PropertyOfModel)).ToUpper();
			} else {
				Debug.LogError(this.name + " failed to set context");
			}
		}

		private string FormatAndLocalize(object obj) {
			string displayed = obj.ToString();
			// String values are treated as localization keys. Without a token the localized text
			// is returned as is, and Format is not applied.
			if (obj is string) {
				displayed = Localization.Get(displayed);
				if (!_hasToken) {
					return displayed;
				}
			}

			if (!string.IsNullOrEmpty(LocalizationToken)) {
				return string.Format(Localization.Get(LocalizationToken), displayed);
			} else {
				// Non-string values go through Format, so 5 with "x{0}" gives "x5", shown as "X5".
				return string.Format(Format, displayed);
			}
		}

		private void Init() {
			_label = GetComponent<Text>();
			if (Format == null || Format.Length == 0) {
				Format = "{0}";
			}

			if (!string.IsNullOrEmpty(LocalizationToken)) {
				_hasToken = true;
				LocalizationToken = LocalizationToken.Trim();
				// Removing before adding keeps a single subscription when Init and OnEnable both
				// run.
				UIRoot.OnLanguageChange -= LocalizeLabel;
				UIRoot.OnLanguageChange += LocalizeLabel;
				LocalizeLabel();
			}
		}
		
		void OnDisable() {
			UIRoot.OnLanguageChange -= LocalizeLabel;
		}
		
		void OnEnable() {
			if (!string.IsNullOrEmpty(LocalizationToken)) {
				LocalizationToken = LocalizationToken.Trim();
				UIRoot.OnLanguageChange -= LocalizeLabel;
				UIRoot.OnLanguageChange += LocalizeLabel;
				LocalizeLabel();
			}
		}
		
		public void LocalizeLabel() {
			if (!string.IsNullOrEmpty(LocalizationToken)) {
				Format = Localization.Get(LocalizationToken);
			} else {
				Format = "{0}";
			}
			
			if (_context != null) {
				OnSetContext();
			} else {
				// With no context, Format is shown as is, or filled from arguments when they are
				// set.
				_label.text = (arguments == null ? Format : string.Format(Format, arguments)).ToUpper();
			}
		}
		
		public void LocalizeLabel(string newToken) {
			LocalizationToken = newToken;
			// Setting _hasToken makes string values be wrapped in the new token's text.
			_hasToken = true;
			LocalizeLabel();
		}
	}
}
