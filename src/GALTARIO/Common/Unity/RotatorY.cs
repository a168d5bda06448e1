/*
 * Vertical counterpart of RotatorX. It tilts child about rotationVector, the x axis by default,
 * and keeps one quaternion component, cached in localRotationY, between maxUp and maxDown.
 * RotateUp steps only while the value is above maxUp and RotateDown only while it is below
 * maxDown. Each checks the limit before stepping, so one step can pass it.
 */
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace GALTARIO.Common.Unity
{
	/**
	 * Rotate around the x axis
	 */
	public class RotatorY : MonoBehaviour
	{
		public enum LocalRotationAxis
		{
			axisX,
			axisY,
			axisZ
		}
		
		/// <summary>
		/// A quaternion component, not degrees: for a turn about that axis alone, 0.5 is sin(30
		/// degrees), a 60 degree tilt.
		/// </summary>
		public const float maxRotation = 0.5f;
		
		public Transform parent;
		public Transform child;
		public LocalRotationAxis localRotationAxis;
		
		public float localRotationY;
		public Vector3 rotationVector = new Vector3(1.0f, 0.0f, 0.0f);
		
		public float maxUp = -maxRotation;
		public float maxDown = maxRotation;
		/// <summary>
		/// RotateToOrigo steps toward zero and treats a cached value with |value| below
		/// snapToZero as zero.
		/// </summary>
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
			
			localRotationY = readLocalRotation();
			
			// Clamped so the inspector can only narrow the range to within plus or minus
			// maxRotation.
			maxUp  = Mathf.Max(maxUp,  -maxRotation);
			maxDown = Mathf.Min(maxDown, maxRotation);
		}
		
		public void RotateUp(float rotationDegrees)
		{
			if (maxUp < localRotationY)
			{
				child.Rotate(-rotationVector * rotationDegrees);
				localRotationY = readLocalRotation();
			}
		}

		public void RotateDown(float rotationDegrees)
		{
			if (localRotationY < maxDown)
			{
				child.Rotate(rotationVector * rotationDegrees);
				localRotationY = readLocalRotation();
			}
		}

		public void RotateToOrigo(float rotationDegrees)
		{
			if (localRotationY != 0.0f) {
				if (localRotationY > 0.0f) {
					RotateUp(rotationDegrees);
				} else {
					RotateDown(rotationDegrees);
				}
				// Snapping touches only the cache, which then stops further steps.
				if (Mathf.Abs(localRotationY) < snapToZero)
				{
					localRotationY = 0.0f;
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
