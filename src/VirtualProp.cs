using UnityEngine;
 
public class VirtualProp : MonoBehaviour{
	public Transform myTransform;
	public Rigidbody myRigidbody;
	public Transform raycastPosition;
	public LayerMask layerMask;
	public float targetHeight;
	public float minimumDistance;
	public float currentDistance;
	public float maximumDistance;

	RaycastHit currentRaycastHit;
	public float maxRaycastRange = 50.0f;
	public float correctionSpeed = 1.0f;

	public Vector3 targetPosition = new Vector3();
	Ray currentRay = new Ray();
 
	void Start(){
		myTransform = GetComponent<Transform>();
		myRigidbody = GetComponent<Rigidbody>();
		// targetHeight is only a starting world Y target here; Update places the target
		// targetHeight above the ground hit, measured from raycastPosition.
		targetPosition.y = targetHeight;
		// Correction starts only when the ground distance leaves a 10 percent band; with
		// targetHeight 2 that band is 1.8 to 2.2.
		minimumDistance = targetHeight * 0.9f;
		maximumDistance = targetHeight * 1.1f;
	}
 
	void Update(){
		currentDistance = measureDistance();
		if(currentDistance < minimumDistance || currentDistance > maximumDistance)
		{
			// Only height changes; x and z follow the current position.
			targetPosition.x = myTransform.position.x;
			targetPosition.z = myTransform.position.z;
			if (currentDistance > 0.0f)
			{
				targetPosition.y = currentRaycastHit.point.y + targetHeight + (myTransform.position.y - raycastPosition.position.y);
			}
			myTransform.position = Vector3.Lerp(myTransform.position, targetPosition, correctionSpeed * Time.deltaTime);
		}
	}

	float measureDistance()
	{
		currentRay.origin = raycastPosition.position;
		currentRay.direction = Vector3.down;
		bool isHit = Physics.Raycast(currentRay, out currentRaycastHit, maxRaycastRange, layerMask);
		
		if (isHit)
		{
			return currentRaycastHit.distance;
		}

		// A miss reads as 0, below the minimum, so the prop is pulled toward the last target
		// height (the world Y targetHeight until the ground is first hit).
		return 0.0f;
	}
}
