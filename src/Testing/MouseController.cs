using UnityEngine;
using EVDEFEN.Common.Game;

namespace Testing
{
/// <summary>
/// Without a mouse the component removes itself at start, so it never affects touch-only devices.
/// Modal windows release the cursor through the singleton while they show and lock it again after.
/// </summary>
public class MouseController : UnitySingleton<MouseController>
{
	#region Public Variables

	[Tooltip("Use mouse cursor locking.")]
	public bool useMouseCursor = true;

	#endregion
	#region Private Serializable Variables

	[Tooltip("Lock cursor on start.")]
	[SerializeField]
	bool lockCursor = true;
	#endregion


	#region MonoBehaviour CallBacks
	/// <summary>
	/// MonoBehaviour method called on GameObject by Unity during early initialization phase.
	/// </summary>
	protected override void Start ()
	{
		// if Mouse present -> lock cursor otherwise destroy it immediatly
		if (Input.mousePresent) {
			// Forces locking whenever a mouse exists, overriding the serialized lockCursor value.
			lockCursor = true;
			Screen.lockCursor = lockCursor;
		} else
			Destroy (this);
	}
	#endregion

	public void LockCursor ()
	{
		lockCursor = true;
		Screen.lockCursor = lockCursor;
	}

	public void ReleaseCursor ()
	{
		lockCursor = false;
		Screen.lockCursor = lockCursor;
	}
}
}
