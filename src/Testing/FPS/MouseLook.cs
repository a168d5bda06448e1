/*
 * Mouse counterpart of KeyboardRotate: turns the mouse axes, read through the shared InputProvider,
 * into a clamped pair of rotation angles, x the yaw and y the pitch. Initialize copies the mouse
 * sensitivity and smoothing from LocalSettings. With smoothing, a call moves only the part
 * deltaTime / SmoothTime of the way toward the new angles.
 */
using System;
using UnityEngine;
using GALTARIO.Common.Controller;
using GALTARIO.Game.Model;

namespace Testing.FPS
{
	[Serializable]
	public class MouseLook
	{
		private const float MinimumX = -360F;
		private const float MaximumX = 360F;
		private const float MinimumY = -90F;
		private const float MaximumY = 90F;

		public string xAxisName = "Mouse X";
		public string yAxisName = "Mouse Y";
		public float XSensitivity = 2;
		public float YSensitivity = 2;
		public bool Smooth = false;
		public float SmoothTime = 0.1f;
		[SerializeField]
		public Vector2 value;

		public void Initialize(LocalSettings localSettings) {
			if (localSettings != null && localSettings.MouseSensitivity != null) {
				XSensitivity = localSettings.MouseSensitivity.XSensitivity;
				YSensitivity = localSettings.MouseSensitivity.YSensitivity;
				Smooth = localSettings.MouseSensitivity.Smooth;
				SmoothTime = localSettings.MouseSensitivity.SmoothTime;
			}
		}

		public Vector2 Clamped(float prevPitch, float prevYaw) {
			float step = Smooth && SmoothTime > 0 ? Mathf.Clamp01(Time.deltaTime / SmoothTime) : 1f;
			value.x = prevYaw + InputProvider.Instance.GetAxis(xAxisName) * XSensitivity * step;
			value.y = prevPitch + InputProvider.Instance.GetAxis(yAxisName) * YSensitivity * step;

			value.x = Mathf.Clamp(value.x, MinimumX, MaximumX);
			value.y = Mathf.Clamp(value.y, MinimumY, MaximumY);

			return value;
		}
	}
}
