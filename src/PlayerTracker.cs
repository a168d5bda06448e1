using EVDEFEN.Common.Game;
using UnityEngine;

/// <summary>
/// Follows the player of the single-player kit. While the player lives, the tracker is registered
/// on TypeConnector&lt;PlayerTracker&gt;, so its listeners (enemies, spawn points, crosshair) hear
/// true; when Health hands over a dead player they hear false. The dead player is kept, inactive,
/// until Resurrect brings it back with its starting health.
/// </summary>
public class PlayerTracker : UnitySingleton<PlayerTracker>
{
	public string playerTag = "Player";
	public GameObject player;
	public GameObject deadPlayer;
	public GameObject deadReplacement;

	private bool registered;

	protected override void Start()
	{
		base.Start();
		if (player == null && !string.IsNullOrEmpty(playerTag))
		{
			player = GameObject.FindGameObjectWithTag(playerTag);
		}
		if (player == null)
		{
			logger.LogError("Unable to find player with tag '{0}' for: {1}", playerTag, gameObject.name);
			return;
		}
		setRegistered(true);
	}

	protected override void OnDestroy()
	{
		setRegistered(false);
		base.OnDestroy();
	}

	public void OnDead(GameObject deadPlayer, GameObject deadReplacement)
	{
		this.deadPlayer = deadPlayer;
		this.deadReplacement = deadReplacement;
		setRegistered(false);
	}

	/// <summary>
	/// Removes the dead replacement, activates the dead player and restores its health.
	/// </summary>
	public void Resurrect()
	{
		if (deadPlayer == null)
		{
			return;
		}
		if (deadReplacement != null)
		{
			Destroy(deadReplacement);
		}
		GameObject revived = deadPlayer;
		deadPlayer = null;
		deadReplacement = null;
		revived.SetActive(true);
		Health health = revived.GetComponent<Health>();
		if (health != null)
		{
			health.Resurrect(health.startingHealth);
		}
		setRegistered(true);
	}

	private void setRegistered(bool alive)
	{
		if (alive != registered)
		{
			registered = alive;
			if (alive)
			{
				TypeConnector<PlayerTracker>.Instance.RegisterTopic(this);
			}
			else
			{
				TypeConnector<PlayerTracker>.Instance.UnregisterTopic(this);
			}
		}
	}
}
