using EVDEFEN.Common.Util;
using UnityEngine;

/// <summary>
/// Control turret orientation so it looks at player.
/// </summary>
public class MechLookAtControl : TurretControlBase
{

	public Transform Target;
	public Transform Turret;
	public float turretToTargetAngle;

	public string targetTag = "Player";
	private Quaternion _lookRotation;

	// Use this for initialization
	
	void Start()
	{
		if (Target == null && !string.IsNullOrEmpty(targetTag))
		{
			GameObject gameTarget = GameObject.FindGameObjectWithTag(targetTag);
			if ( gameTarget != null )
			{
				Target = gameTarget.transform;
			}
		}
		if (Target == null)
		{
			Debug.LogError("Unable to find target to look at for: " + gameObject.name);
			this.enabled = false;
			return;
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Assumes Turret is assigned. Only Target is resolved in Start.
		lookAt((Target.position - Turret.position).normalized);

		turretToTargetAngle = MathHelper.AngleBetween2DHorizontal(Turret, Target, false);


		float angle = Mathf.Abs(turretToTargetAngle);
		// IsTargetOnRange is true when the horizontal angle is within the precision. With 5° the
		// range is -5° to 5°.
		IsTargetOnRange =  angle <= this.HeadPrecisionDegrees;
	}


	private void lookAt(Vector3 direction)
	{
		_lookRotation = Quaternion.LookRotation(direction);
		
		// play with the speed
		Turret.rotation = Quaternion.Slerp(Turret.rotation, _lookRotation, Time.deltaTime * this.HeadTurnSpeed);
	}
}
