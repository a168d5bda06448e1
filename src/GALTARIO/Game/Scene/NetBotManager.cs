/*
 * Spawns bot mechs over Photon on request. CreateNetBotFor picks one configured id at random and
 * starts a coroutine that waits, instantiates a scene object, and after the end of frame hands its
 * PhotonMechAuto to the caller. A counter shared by all requests sets the wait. The callback
 * receives null for an empty list or an unassigned id.
 */
using System;
using System.Collections;

using UnityEngine;
using GALTARIO.Common.Model;
using GALTARIO.Game.Actor;
using static GALTARIO.Game.Model.Storage;
using GALTARIO.Util;

namespace GALTARIO.Game.Scene {
	public class NetBotManager : MonoBehaviour {
		private static GALTARIO.Util.Logger logger = GALTARIO.Util.LogManager.GetCurrentClassLogger();

		[SerializeField]
		private ID[] NetBotIds;

		private int instantiationCount;

		void Start() {
			logger.Log("Start {0}", this);
		}

		/// <summary>
		/// Picks a random bot id; an empty list reports null straight away, an unassigned id after
		/// the wait a bot would take.
		/// </summary>
		public void CreateNetBotFor(int tier, Action<PhotonMechAuto> autoMechCreated) {

			if (NetBotIds.Length > 0) {
				int count = NetBotIds.Length;
				// The upper bound is exclusive, so the index runs from 0 to count - 1.
				int randomId = UnityEngine.Random.Range(0, count);
				ID netBotId = NetBotIds[randomId];
				logger.Log("createNetBot {0} netBotId[{1}]={2}", this, randomId, netBotId);
				if (netBotId.IsUnassinged) {
					if (autoMechCreated != null) {
						StartCoroutine(reportNoNetBot(autoMechCreated));
					}
				}
				else {
					InstantiationData data = PhotonMechAuto.GetInstantiationData(netBotId, tier);
					StartCoroutine(createNetBot(data, autoMechCreated));
				}
			}
			else {
				logger.LogWarning("createNetBot {0} NetBotIds is empty", this);
				if (autoMechCreated != null) {
					autoMechCreated(null);
				}
			}
		}

		private IEnumerator createNetBot(InstantiationData data, Action<PhotonMechAuto> autoMechCreated ) {
			logger.Log("createNetBot {0} START prefab={1} time={2}", this, data.prefabName, Time.time);

			YieldInstruction waitTime;
			// The counter rises on each instantiation attempt. The first attempt waits
			// respawnNetbotWaitTimeSeconds1 and later ones wait respawnNetbotWaitTimeSecondsN. For
			// example, the first call moves the counter from 0 to 1 and uses Seconds1, and the
			// second moves it from 1 to 2 and uses SecondsN.
			waitTime = new WaitForSeconds((++instantiationCount == 1) ? GameConfig.Room1.respawnNetbotWaitTimeSeconds1 : GameConfig.Room1.respawnNetbotWaitTimeSecondsN);

			yield return waitTime;

			// Room membership is checked after the wait. Outside a room nothing is instantiated
			// and the callback is not called.
			if (PhotonNetwork.inRoom) {
				GameObject netBot = PhotonNetwork.InstantiateSceneObject(data.prefabName, GameConfig.Room1.instantiationPosition, Quaternion.identity, 0, data.instantiationData);
				logger.Log("createNetBot {0} DONE prefab={1} time={2} netBot={3}", this, data.prefabName, Time.time, netBot);
				if (autoMechCreated != null) {
					StartCoroutine(returnAutoMech(netBot, autoMechCreated));
				}
			}
			else {
				logger.Log("createNetBot {0} NOT_IN_ROOM prefab={1} time={2}", this, data.prefabName, Time.time);
			}
		}

		private IEnumerator reportNoNetBot(Action<PhotonMechAuto> autoMechCreated) {
			yield return new WaitForSeconds(GameConfig.Room1.respawnNetbotWaitTimeSecondsN);
			autoMechCreated(null);
		}

		private System.Collections.IEnumerator returnAutoMech(GameObject netBot, Action<PhotonMechAuto> autoMechCreated) {
			// The component is read after the frame ends, and a null object gives the callback
			// null.
			YieldInstruction waitTime = new WaitForEndOfFrame();
			yield return waitTime;
			PhotonMechAuto mech = (netBot != null) ? netBot.GetComponent<PhotonMechAuto>() : null;
			logger.Log("returnAutoMech {0}", this, mech);
			autoMechCreated(mech);
		}

		public override string ToString() {
			return string.Format("netBotIds={0} instantiationCount={1}", NetBotIds.Length, instantiationCount);
		}
	}
}
