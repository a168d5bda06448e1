/*
 * Binds a Slider two ways to an int model property. User changes are written to the context when
 * CanWrite is set, and property changes or a new context move the slider when CanRead is set.
 */
namespace GALTARIO.Common.UI.SmartUI {
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.Events;
		
	[RequireComponent(typeof(Slider))]
	public class SmartSlider : SmartComponent {
		protected Slider _slider;
		
		protected override void Awake() {
			base.Awake();
			_slider = GetComponent<Slider>();
			_slider.onValueChanged.AddListener(OnSliderChange);
		}
		
		public void OnSliderChange(float value) {
			if (CanWrite && _context != null) {
				// The value is truncated, so 3.7 is stored as 3.
				_context.Set(PropertyOfModel, (int)value);
			}
		}
		
		protected override void OnPropertyChange(GALTARIO.Common.Model.ObservableProperty property) {
			if (CanRead && _slider != null && property != null) {
				// Setting value fires onValueChanged when the value changes, which writes the same
				// int back through OnSliderChange.
				_slider.value = property.GetValue<int>();
			}
		}
		
		protected override void OnSetContext() {
			if (CanRead && _slider != null) {
				_slider.value = _context.Get<int>(PropertyOfModel);
			} else {
				Debug.LogError(this.name + " failed to set context");
			}
		}
	}
}
