/*
 * Networked version of the solo test actor. When a PhotonManager is attached, health changes and
 * death go through Photon RPCs; otherwise the same handlers run locally. The actor starts
 * non-local and reports canRegister as false. PhotonStart takes isLocal from the manager and
 * registers the topic only for local actors, and PhotonDestroy unregisters it and drops the
 * manager.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using GALTARIO.Util;
using Testing.Photon;

namespace GALTARIO.Game.Actor
{
	public class TestActorPhoton : TestActorSolo
	{
		[Header ("Photon data")]
		public PhotonManager photonManager;

		private static Logger logger = LogManager.GetCurrentClassLogger();

		override protected void Awake ()
		{
			base.Awake ();
			isLocal = false;
		}

		override protected bool canRegister() {
			return false;
		}

		void PhotonStart(PhotonManager photonManager)
		{
			Debug.Log("PhotonStart");
			this.photonManager = photonManager;
			isLocal = photonManager.isLocal;

			if (isLocal)
			{
				RegisterTopicMe();
			}
		}

		void PhotonDestroy(PhotonManager photonManager)
		{
			Debug.Log("PhotonDestroy");
			UnregisterTopicMe();
			this.photonManager = null;
		}

		override protected void updateWeaponSystem(Vector3 lookAtPoint)
		{
			// Only the owning side runs the full weapon update; other copies just pass the look-at
			// point to each weapon manager.
			if (photonManager != null && photonManager.isMine) {
				base.updateWeaponSystem(lookAtPoint);
			} else {

				if(weaponManagers.Length > 0)
				{
					for(int i = 0; i < weaponManagers.Length; i++)
					{
						weaponManagers[i].UpdateState(lookAtPoint);
					}
				}
			}
		}

		override protected void UpdateHealth(int healthChange, BaseActor source) {
			if (photonManager != null) {
				// The RPC goes to All, including this client, so every copy applies the change.
				// The source actor is not sent and arrives as null.
				photonManager.photonView.RPC("UpdateHealthRPC", PhotonTargets.All, healthChange);
			} else {
				UpdateHealthRPC(healthChange);
			}
		}

		public void UpdateHealthRPC(int healthChange) {
			base.UpdateHealth(healthChange, null);
		}
				
		override protected void OnDead (BaseActor opponent) {
			logger.Log("We are dead {0}", this);
			if (photonManager != null) {
				// Sent to Others only, because the direct call below handles this copy.
				photonManager.photonView.RPC ("OnDeadRPC", PhotonTargets.Others);
			}
			OnDeadRPC ();
		}

		public void OnDeadRPC () {
			logger.Log("OnDeadRPC {0}", this);
			if (photonManager != null) {
				photonManager.leaveGame();	
			}
			Destroy(gameObject);
		}

		override public string ToString() {
			return string.Format("{0}:{1}", base.ToString(), photonManager);
		}
	}
}
