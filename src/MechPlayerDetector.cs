/*
 * Decides whether a tagged target is in sight by casting a ray along the sensor's forward
 * direction and checking the tag of the first collider hit. Start finds the target by tag across
 * the scene and the sensor and sensorRoot by tag from this object, and it disables the component
 * if any of them is missing. Update refreshes isTargetVisible, targetDistance and raycastHitTag,
 * which MechFireController and MechNavmeshAi read.
 */
using EVDEFEN.Common;
using UnityEngine;
using GALTARIO.Util;

/// <summary>
/// Eyes that raycast for the the player.
/// </summary>
public class MechPlayerDetector : MonoBehaviour
{
	// raycast

	public string targetTag = "Player";
	public Transform target;
	public float detectionDistance;
	/// <summary>
	/// This is the distance along the ray to whatever was hit, which is not necessarily the target.
	/// </summary>
	public float targetDistance;
	public bool isTargetVisible;
	public Transform sensor;
	public Transform sensorRoot;

	public bool showRaycasting = false;
	Ray ray = new Ray();
	bool rayHit;
	RaycastHit hit = new RaycastHit();
	public string raycastHitTag;

	private Vector3 lastTargetPos;
	private Vector3 lastSensorPos;
	private Vector3 lastSensorForward;
	public string sensorTag = "Enemy Ai Eye Position";
	public string sensorRootTag = "Enemy";

	private static Logger logger = LogManager.GetCurrentClassLogger();
	void Start()
	{
		if (target == null && !string.IsNullOrEmpty(targetTag))
		{
			GameObject gameTarget = GameObject.FindGameObjectWithTag(targetTag);
			if ( gameTarget != null )
			{
				target = gameTarget.transform;
			}
		}
		if (target == null)
		{
			logger.LogError("Unable to find target to 'detect' for: " + gameObject.name);
			this.enabled = false;
			return;
		}

		if (sensor == null && !string.IsNullOrEmpty(sensorTag))
		{
			GameObject child = UnityBehaviour.FindGameObjectWithTag(this.gameObject, sensorTag);
			if (child != null)
			{
				sensor = child.transform;
			}
		}
		if (sensor == null)
		{
			logger.LogError("Unable to find 'sensor' for: " + gameObject.name);
			this.enabled = false;
			return;
		}

		if (sensorRoot == null && !string.IsNullOrEmpty(sensorRootTag))
		{
			GameObject child = UnityBehaviour.FindGameObjectWithTag(this.gameObject, sensorRootTag);
			if (child != null)
			{
				sensorRoot = child.transform;
			}
		}
		if (sensorRoot == null)
		{
			logger.LogError("Unable to find 'sensorRoot' for: " + gameObject.name);
			this.enabled = false;
			return;
		}
		// The negated test also catches NaN, so any non-positive or NaN distance becomes the
		// default.
		if ( !(detectionDistance > 0f) )
		{
			// line of sight
			detectionDistance = 10000f;
		}
	}

	void Update()
	{
		// The raycast runs only when the player or sensorRoot has moved or the sensor has turned.
		// Otherwise the last result is kept.
		if ( lastTargetPos != target.position || lastSensorPos != sensorRoot.position || lastSensorForward != sensor.forward)
		{
			lastTargetPos = target.position;
			lastSensorPos = sensorRoot.position;
			lastSensorForward = sensor.forward;
			ray.origin = sensor.position;
			ray.direction = sensor.forward;

			// Only the nearest hit counts, so any collider between the sensor and the target hides
			// it. A target beside the forward line is not seen even when close.
			rayHit = Physics.Raycast(ray, out hit, detectionDistance);
			if ( rayHit)
			{
				raycastHitTag = hit.collider.tag;
				isTargetVisible = (hit.collider.tag == targetTag );
				targetDistance = hit.distance;
			}
			else
			{
				raycastHitTag = string.Empty;
				isTargetVisible = false;
				// -1 marks that nothing was hit within detectionDistance.
				targetDistance = -1;
			}
		}
	}
}
