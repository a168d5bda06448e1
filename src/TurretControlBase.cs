using UnityEngine;

/// <summary>
/// Base of the turret controls: turns a turret toward its target and tells whether the target is
/// within HeadPrecisionDegrees of where the turret points.
/// </summary>
public abstract class TurretControlBase : MonoBehaviour
{
	public float HeadTurnSpeed = 2f;
	public float HeadPrecisionDegrees = 5f;

	public bool IsTargetOnRange { get; protected set; }
}
