/*
 * Shows a network readout in a UI text label, refreshed every pollTime seconds by a coroutine that
 * starts when the component is enabled and stops when it is disabled. Each poll reads the running
 * Photon traffic totals and stores the increase since the previous poll in ring buffers of the
 * last DATA_LEN polls. It then shows the average per poll next to the round-trip time, followed by
 * the cudlr string.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace GALTARIO.UI.Test
{
	public class NetStats : MonoBehaviour
	{
		public Text TextLabel;

		private int TotalIncomingByteCount;
		private int TotalOutgoingByteCount;
		private int currentByteCount;
		private int prevByteCount;
		private int sumBytes;

		private int TotalIncomingPacketCount;
		private int TotalOutgoingPacketCount;
		private int currentPacketCount;
		private int prevPacketCount;
		private int sumPackets;

		private const int DATA_LEN = 10;
		private int index = -1;
		/// <summary>
		/// The slot at index holds the newest delta, and sumBytes and sumPackets always equal the
		/// sums of these arrays.
		/// </summary>
		private int[] bytes = new int[DATA_LEN];
		private int[] packets = new int[DATA_LEN];

		public float pollTime = 1f;
		public bool incHeadSize = true;

		public string cudlr;
		public string photon;

		// Use this for initialization
		void OnEnable()
		{
			StartCoroutine (netStats ());
		}

		void OnDisable()
		{
			StopAllCoroutines ();
		}

		IEnumerator netStats()
		{
			// The wait is built once, so a change to pollTime applies only after the component is
			// re-enabled.
			YieldInstruction waitTime = new WaitForSeconds (pollTime);
			yield return waitTime;

			if (!PhotonNetwork.networkingPeer.TrafficStatsEnabled) {
				PhotonNetwork.networkingPeer.TrafficStatsEnabled = true;
			}

			// This first call sets the current totals, so the first delta in the loop counts only
			// traffic since this point.
			calculateStats ();

			while (true) {
				if (PhotonNetwork.networkingPeer.TrafficStatsEnabled) {
					calculateStats ();

					// Index starts at -1, so the first write goes to slot 0. The old value leaves
					// the sum before the new one enters: 300 replaced by 500 adds 200.
					index = (index + 1) % DATA_LEN;
					sumBytes -= bytes [index];
					bytes [index] = currentByteCount - prevByteCount;
					sumBytes += bytes [index];

					sumPackets -= packets [index];
					packets [index] = currentPacketCount - prevPacketCount;
					sumPackets += packets [index];

					// Empty slots count as zero, so one poll of 500 bytes shows b=50.
					photon = string.Format ("ping {0}(~{1}) p={2} b={3}", PhotonNetwork.networkingPeer.RoundTripTime, PhotonNetwork.networkingPeer.RoundTripTimeVariance,
						sumPackets / DATA_LEN, sumBytes / DATA_LEN);
				}
				TextLabel.text = string.Format ("{0}{1}", photon, cudlr);
				yield return waitTime; 
			}
		}

		void calculateStats()
		{
			// amount of incoming/outgoing bytes/packets
			prevByteCount = currentByteCount;
			// Each packet counts as 42 bytes more when incHeadSize is set, so 1000 bytes in 10
			// packets counts as 1420.
			TotalIncomingByteCount = PhotonNetwork.networkingPeer.TrafficStatsIncoming.TotalPacketBytes +
			(incHeadSize ? 42 * PhotonNetwork.networkingPeer.TrafficStatsIncoming.TotalPacketCount : 0);
			TotalOutgoingByteCount = PhotonNetwork.networkingPeer.TrafficStatsOutgoing.TotalPacketBytes +
			(incHeadSize ? 42 * PhotonNetwork.networkingPeer.TrafficStatsOutgoing.TotalPacketCount : 0);
			// total current/previous packet bytes count
			currentByteCount = TotalIncomingByteCount + TotalOutgoingByteCount;

			// previous packets count
			prevPacketCount = currentPacketCount;
			// total incoming/outgoing packets count
			TotalIncomingPacketCount = PhotonNetwork.networkingPeer.TrafficStatsIncoming.TotalPacketCount;
			TotalOutgoingPacketCount = PhotonNetwork.networkingPeer.TrafficStatsOutgoing.TotalPacketCount;
			// total packets count
			currentPacketCount = TotalIncomingPacketCount + TotalOutgoingPacketCount;
		}
	}
}
