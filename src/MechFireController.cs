/*
 * Drives an AI weapon's fire input. Fire counts as pressed only while the detector sees the target
 * and the turret reports it on range, after a one-second wait from each fresh acquisition. Reload
 * is never manual or pressed.
 */
using UnityEngine;
using GALTARIO.Enemies;

public class MechFireController: AbstractFireController {

	[SerializeField]
	MechPlayerDetector playerDetector = null;

	[SerializeField]
	TurretControlBase turretControl = null;

	bool isFirePossible;
	bool isFirePressed;

	bool isFireDelayed;
	bool allowFireDelay;

	bool weaponCanfire;

	float fireStartTime;

	float fireDelay = 1f;

	// Use this for initialization
	protected override void Start ()
	{
		base.Start();

		allowFireDelay = true;
		playerDetector = GetComponent<MechPlayerDetector>();
		turretControl = GetComponent<TurretControlBase>();
	}
	
	#region interface BaseFireController
	/// <summary>
	/// Sets the pressed state to the result of canfire. IsFireReleased reads that stored state, so
	/// it reflects the last call here.
	/// </summary>
	public override bool IsFirePressed()
	{
		isFirePossible = canfire();
		if ( isFirePossible)
		{
			if ( ! isFirePressed)
			{
				isFirePressed = true;
			}
		}
		else
		{
			if ( isFirePressed)
			{
				isFirePressed = false;
			}
		}
		return isFirePressed;
	}

	/// <summary>
	/// Reports released as the inverse of the pressed state.
	/// </summary>
	public override bool IsFireReleased ()
	{
		return !isFirePressed;
	}

	public override bool IsReloadManual()
	{
		return false;
	}

	public override bool IsReloadPressed()
	{
		return false;
	}
	#endregion
	/// <summary>
	/// Example: a target acquired at time 10 starts the delay, and this returns false until
	/// Time.time passes 11. Firing then goes on without a new delay until the target is lost, which
	/// re-arms the delay.
	/// </summary>
	private bool canfire()
	{
		weaponCanfire = playerDetector.isTargetVisible && turretControl.IsTargetOnRange;
		if ( weaponCanfire )
		{
			if ( isFireDelayed )
			{
				if ( Time.time > fireStartTime )
				{
					isFireDelayed = false;
				}
				else
				{
					weaponCanfire = false;
				}
			}
			else if ( allowFireDelay )
			{
				if ( fireDelay > 0 )
				{
					allowFireDelay = false;
					isFireDelayed = true;
					weaponCanfire = false;
					
					fireStartTime = Time.time + fireDelay;
				}
			}
		}
		else
		{
			if ( !allowFireDelay)
			{
				allowFireDelay = true;
			}
			if ( isFireDelayed )
			{
				isFireDelayed = false;
			}
		}

		return weaponCanfire;
	}
	
}
