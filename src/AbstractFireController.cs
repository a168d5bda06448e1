using UnityEngine;

/// <summary>
/// Trigger of a weapon: tells it when fire is pressed or released and how it reloads.
/// </summary>
public abstract class AbstractFireController : MonoBehaviour
{
	protected virtual void Start()
	{
	}

	#region interface BaseFireController
	public abstract bool IsFirePressed();
	public abstract bool IsFireReleased();
	public abstract bool IsReloadManual();
	public abstract bool IsReloadPressed();
	#endregion
}
