/*
 * Drives Photon's network simulation from settings editable in the inspector, for testing. A
 * coroutine started in Start polls until PhotonNetwork.networkingPeer exists. It then copies the
 * peer's current lag and jitter values into settings and applies the simulate flag. From then on,
 * every poll pushes any setting that differs back to the peer, so edits made in the inspector at
 * run time take effect on the next poll.
 */
using UnityEngine;
using System.Collections;

namespace Testing.Photon {
	public class PhotonLagSimulation : MonoBehaviour {
		[System.Serializable]
		public class Simulation {
			public bool simulate = true;
			public int IncomingJitter = -1;
			public int IncomingLag = -1;
			public int OutgoingJitter = -1;
			public int OutgoingLag = -1;
		}

		public Simulation settings;

		public ExitGames.Client.Photon.PhotonPeer peer;

		public float updateDelaySecs = 1f;

		private void Start() {
			StartCoroutine(update());
		}

		private IEnumerator update() {
			// The wait is clamped to at least 0.1 seconds, so an updateDelaySecs of 0 still polls
			// ten times a second. It is read once here, so later changes to updateDelaySecs are
			// ignored.
			YieldInstruction wait = new WaitForSeconds(Mathf.Max(0.1f, updateDelaySecs));
			
			// wait until peer appears in Photon
			peer = PhotonNetwork.networkingPeer;
			while(peer == null) {
				yield return wait;
				peer = PhotonNetwork.networkingPeer;
			}
			
			// setup initial state
			settings.IncomingJitter = peer.NetworkSimulationSettings.IncomingJitter;
			settings.IncomingLag = peer.NetworkSimulationSettings.IncomingLag;
			settings.OutgoingJitter = peer.NetworkSimulationSettings.OutgoingJitter;
			settings.OutgoingLag = peer.NetworkSimulationSettings.OutgoingLag;
			peer.IsSimulationEnabled = settings.simulate;

			// check for change
			while(true) {
				if(peer.NetworkSimulationSettings.IncomingLag != settings.IncomingLag) {
					peer.NetworkSimulationSettings.IncomingLag = settings.IncomingLag;
				}
				if(peer.NetworkSimulationSettings.OutgoingLag != settings.OutgoingLag) {
					peer.NetworkSimulationSettings.OutgoingLag = settings.OutgoingLag;
				}
				if(peer.NetworkSimulationSettings.IncomingJitter != settings.IncomingJitter) {
					peer.NetworkSimulationSettings.IncomingJitter = settings.IncomingJitter;
				}
				if(peer.NetworkSimulationSettings.OutgoingJitter != settings.OutgoingJitter) {
					peer.NetworkSimulationSettings.OutgoingJitter = settings.OutgoingJitter;
				}
				if(peer.IsSimulationEnabled != settings.simulate) {
					peer.IsSimulationEnabled = settings.simulate;
				}

				yield return wait;
			}
		}
	}
}
