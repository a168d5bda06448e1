/*
 * Shows a sprite named after the context's Id, with an optional size suffix, loaded through
 * ResourceResolver. Any property change reloads it.
 */
namespace GALTARIO.Common.UI.SmartUI {
	using UnityEngine;
	using UnityEngine.UI;
	
	using GALTARIO.Common.Model;

	[RequireComponent(typeof(Image))]
	public class SmartImage : SmartComponent {
		public SpriteSuffix Suffix;

		private const string _suffix_small	= "UISprite_small";
		private const string _suffix_medium	= "UISprite_medium";
		private const string _suffix_large	= "UISprite_large";
		private const string _suffix_tall	= "UISprite_tall";
		private const string _suffix_wide	= "UISprite_wide"; 
		
		protected Image _image;
		
		protected override void Awake() {
			base.Awake();
			_image = GetComponent<Image>();
		}

		protected override void OnPropertyChange(ObservableProperty property) {
			OnSetContext();
		}
		
		protected override void OnSetContext() {
			string image_name;
			if (Suffix == SpriteSuffix.NONE) {
				image_name = (string)_context.Id;
			} else {
				// An Id of "sword" with SMALL gives "sword_UISprite_small".
				image_name = (string)_context.Id + "_" + GetSuffix(Suffix);
			}

			Sprite image = ResourceResolver.Load<Sprite>(_context.RawModel, image_name);
			// A failed load keeps the sprite already shown.
			if (CanRead && _image != null && image != null) {
				_image.sprite = image;
			}
		}

		private static string GetSuffix(SpriteSuffix suffix) {
			switch (suffix) {
				case SpriteSuffix.SMALL:
					return _suffix_small;

				case SpriteSuffix.MEDIUM:
					return _suffix_medium;

				case SpriteSuffix.LARGE:
					return _suffix_large;

				case SpriteSuffix.TALL:
					return _suffix_tall;

				case SpriteSuffix.WIDE:
					return _suffix_wide;
			}
			// A value without a case yields an empty suffix, so the name ends with "_".
			return string.Empty;
		}
	}
}
