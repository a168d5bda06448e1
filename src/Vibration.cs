using UnityEngine;

/// <summary>
/// Shakes this object around its resting local position while enabled, until StopShaking.
/// </summary>
public class Vibration : MonoBehaviour
{
	public float amplitude = 0.02f;

	private Vector3 restPosition;
	private bool shaking;

	void OnEnable()
	{
		restPosition = transform.localPosition;
		shaking = true;
	}

	void Update()
	{
		if (shaking)
		{
			transform.localPosition = restPosition + new Vector3(Random.Range(-amplitude, amplitude), Random.Range(-amplitude, amplitude), Random.Range(-amplitude, amplitude));
		}
	}

	void OnDisable()
	{
		StopShaking();
	}

	public void StopShaking()
	{
		if (shaking)
		{
			shaking = false;
			transform.localPosition = restPosition;
		}
	}
}
