/*
 * Keeps a rigidbody hovering near its starting height by casting a ray straight down from a marker
 * transform on every physics step. Start records the first measured distance and sets a band from
 * 90% to 110% of it. FixedUpdate then adds maintenanceForce inside the band and compensationForce
 * at or below its lower edge. It adds nothing above the band.
 */
using UnityEngine ;

public class LunarLander : MonoBehaviour
{
    public Rigidbody myRigidbody ;

    public Transform raycastPosition ;
    public LayerMask layerMask ;

    public float maxRaycastRange = 50f ;
    public Vector3 maintenanceForce = new Vector3(0, 10f, 0) ;
    public Vector3 compensationForce = new Vector3(0, 10f, 0) ;

    public float maximumDistance ;
    public float initialDistance ;
    public float currentDistance ;

    Ray currentRay = new Ray() ;
    RaycastHit currentRaycastHit;

    private void Start()
    {
        myRigidbody = GetComponentInParent<Rigidbody>() ;

        currentDistance = measureDistance() ;
        // A starting distance of 10 gives a band from 9 to 11.
        initialDistance = currentDistance * 0.9f ;
        maximumDistance = currentDistance * 1.1f ;
    }

    private void FixedUpdate()
    {
        currentDistance = measureDistance() ;

        if (currentDistance > initialDistance)
        {
            if (currentDistance < maximumDistance)
            {
                myRigidbody.AddForce(maintenanceForce) ;
            }

        }
        else
        {
            myRigidbody.AddForce(compensationForce) ;
        }
    }

    private float measureDistance()
    {
        currentRay.origin = raycastPosition.position ;
        currentRay.direction = Vector3.down ;
        bool status = Physics.Raycast(currentRay, out currentRaycastHit, maxRaycastRange, (int) layerMask) ;

        if (status)
        {
            return currentRaycastHit.distance ;
        }
        // A miss reports 0, which is never above initialDistance, so FixedUpdate applies
        // compensationForce.
        return 0 ;
    }

}
