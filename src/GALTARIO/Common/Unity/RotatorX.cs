/*
 * Turns child about rotationVector in steps and keeps one component of its local rotation
 * quaternion, cached in localRotationX, between maxRight and maxLeft. Each turn method steps only
 * while the cached value is inside the limit on its side, and RotateToOrigo steps back toward
 * zero.
 */
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace GALTARIO.Common.Unity
{
	public class RotatorX : MonoBehaviour
	{
		public enum LocalRotationAxis
		{
			axisX,
			axisY,
			axisZ
		}
		
		/// <summary>
		/// The limit is on a quaternion component, not on degrees: for a turn about that axis alone
		/// the component equals sin(angle/2), so 0.7 is about 89 degrees.
		/// </summary>
		public const float maxRotation = 0.7f;
		
		public Transform parent;
		public Transform child;
		public LocalRotationAxis localRotationAxis;
		
		public float localRotationX;
		public Vector3 rotationVector = new Vector3(0.0f, 1.0f, 0.0f);
		
		public float maxLeft = maxRotation;
		public float maxRight = -maxRotation;
		public float snapToZero = 0.01f;
		
		void Awake()
		{
			if (parent == null)
			{
				parent = gameObject.transform.parent;
			}
			
			if (child == null)
			{
				child = gameObject.transform;
			}
			
			localRotationX = readLocalRotation();
			
			// Clamped so inspector values can narrow the range but never widen it past plus or
			// minus maxRotation.
			maxLeft  = Mathf.Min(maxLeft,  maxRotation);
			maxRight = Mathf.Max(maxRight, -maxRotation);
		}
		
		public void RotateLeft(float rotationDegrees)
		{
			// Turning left lowers the value, so it stops at maxRight, the low end of the range.
			// The check runs before the step, so one step can go past the limit by up to
			// rotationDegrees.
			if (maxRight < localRotationX)
			{
				child.Rotate(-rotationVector * rotationDegrees);
				localRotationX = readLocalRotation();
			}
		}

		public void RotateRight(float rotationDegrees)
		{
			// Turning right stops once the cached value reaches maxLeft, the high end of the
			// range.
			if (localRotationX < maxLeft)
			{
				child.Rotate(rotationVector * rotationDegrees);
				localRotationX = readLocalRotation();
			}
		}

		public void RotateToOrigo(float rotationDegrees)
		{
			if (localRotationX != 0.0f) {
				if (localRotationX > 0.0f) {
					RotateLeft(rotationDegrees);
				} else {
					RotateRight(rotationDegrees);
				}
				// Only the cached value snaps; the transform keeps its small remainder, and later
				// calls do nothing because the cached value is then zero.
				if (Mathf.Abs(localRotationX) < snapToZero)
				{
					localRotationX = 0.0f;
				}
			}
		}
		
		private float readLocalRotation()
		{
			switch(localRotationAxis)
			{
				case LocalRotationAxis.axisX: return child.localRotation.x;
				case LocalRotationAxis.axisY: return child.localRotation.y;
				case LocalRotationAxis.axisZ: return child.localRotation.z;
				default: return 0.0f;
			}
		}
	}
}
