using UnityEngine;

/// <summary>
/// The player's trigger: the fire button, or in auto fire an enemy in sight of the EnemyDetector.
/// Reloading is left to the weapon.
/// </summary>
public class FireControllerPlayer : AbstractFireController
{
	public bool autoFire;
	public string fireButton = "Fire1";

	/// <summary>
	/// True while auto fire holds the trigger because an enemy is in sight.
	/// </summary>
	public bool isAutoFirePressed;

	private EnemyDetector enemyDetector;

	protected override void Start()
	{
		base.Start();
		enemyDetector = GetComponentInChildren<EnemyDetector>();
	}

	void Update()
	{
		isAutoFirePressed = autoFire && enemyDetector != null && enemyDetector.isEnemyDetected;
	}

	#region interface BaseFireController
	public override bool IsFirePressed()
	{
		return isAutoFirePressed || Input.GetButton(fireButton);
	}

	public override bool IsFireReleased()
	{
		return !IsFirePressed();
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
}
