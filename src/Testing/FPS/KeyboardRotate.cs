/*
 * Turns two input axes, read through the shared InputProvider, into a clamped pair of rotation
 * angles. Initialize copies sensitivity from LocalSettings, keyboard values on desktop players and
 * touch values elsewhere, and must run before Clamped for those values to apply; otherwise the
 * serialized defaults stay. Clamped is called with the previous angles and returns the new ones,
 * which are also kept in value.
 */
using System;
using UnityEngine;
using GALTARIO.Common.Controller;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Model;


namespace Testing.FPS
{
	[Serializable]
	public class KeyboardRotate
	{
		private const float MinimumX = -360F;
		private const float MaximumX = 360F;
		private const float MinimumY = -90F;
		private const float MaximumY = 90F;
		public bool EnchancePrecision = false;

		public string xAxisName = "Horizontal_R";
		public string yAxisName = "Vertical_R";
		public float XSensitivity = 1;
		public float YSensitivity = 1;
		[SerializeField]
		public Vector2 value;

		float mouseX;
		float mouseY;

		public void Initialize(LocalSettings localSettings) {
			if (localSettings != null) {
				if (Application.platform == RuntimePlatform.WindowsPlayer
						|| Application.platform == RuntimePlatform.OSXPlayer
						|| Application.platform == RuntimePlatform.LinuxPlayer) {
					XSensitivity = localSettings.KeyboardSensitivity.XSensitivity;
					YSensitivity = localSettings.KeyboardSensitivity.YSensitivity;
					EnchancePrecision = localSettings.KeyboardSensitivity.EnchancePrecision;
				} else {
					XSensitivity = localSettings.TouchSensitivity.XSensitivity;
					YSensitivity = localSettings.TouchSensitivity.YSensitivity;
					// The precision curve is always off for touch input, whatever the settings
					// hold.
					EnchancePrecision = false;
				}
			}
		}

		public Vector2 Clamped(float prevX, float prevY){
			mouseX = UnitySingleton<InputProvider>.Instance.GetAxis(xAxisName); 
			mouseY = UnitySingleton<InputProvider>.Instance.GetAxis(yAxisName); 

			// The input is squared but keeps its sign, so small inputs shrink: an axis of -0.5 at
			// sensitivity 2 adds -0.25 * 2 = -0.5, while 0.1 adds only 0.02.
			if (EnchancePrecision) {
				value.x = prevY + Mathf.Sign(mouseX) * Mathf.Abs(mouseX*mouseX) * XSensitivity;
				value.y = prevX + Mathf.Sign(mouseY) * Mathf.Abs(mouseY*mouseY) * YSensitivity;
			} else {
				value.x = prevY + mouseX * XSensitivity;
				value.y = prevX + mouseY * YSensitivity;
			}

			// Both results are clamped, x to ±360 and y to ±90, so a sum of 365 comes back as 360.
			value.x = Mathf.Clamp(value.x, MinimumX, MaximumX);
			value.y = Mathf.Clamp(value.y, MinimumY, MaximumY);

			return value;
		}
	}
}
