/*
 * Circles the camera around the target at a fixed pitch and distance, turning its yaw each frame
 * and starting from the camera's own initial yaw.
 */
using UnityEngine;


[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
public class CameraOrbit : MonoBehaviour
{
	public Transform target;
	public float Distance = 5f;
	public float Speed = 10f;
	public float Height = 10f;

	private float x = 0.0f;

	void Start ()
	{
		var angles = transform.eulerAngles;
		x = angles.y;
	}

	void LateUpdate ()
	{
		if (target)
		{
			// Speed is degrees per second, and % 360 wraps the yaw, e.g. 355 plus 10 gives 5.
			x = (Speed * Time.deltaTime + x) % 360;
			var rotation = Quaternion.Euler (Height, x, 0);
			var position = rotation * new Vector3 (0.0f, 0.0f, -Distance) + target.position;
			transform.rotation = rotation;
			transform.position = position;
		}
	}

}
