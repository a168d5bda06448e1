/*
 * Builds and reads a three-byte message with a player id and this client's Photon round-trip time,
 * so players can share their latency. The writer's byte layout must match the order the reader
 * reads in.
 */
using System.IO;
using System;
using GALTARIO.Util;

namespace GALTARIO.Game.Actor
{
	[Serializable]
	public class RemotePlayerState {
		private static Logger logger = LogManager.GetCurrentClassLogger ();
		public int roundTripTime;

		public byte[] getPlayerState(byte id)
		{
			using (MemoryStream w = new MemoryStream())
			{
				using (BinaryWriter writer = new BinaryWriter(w))
				{
					writer.Write (id);
					// The round-trip time is cast to a 16-bit value; for id 4 and 120 ms,
					// BinaryWriter writes the little-endian bytes 04 78 00.
					writer.Write ((short)PhotonNetwork.networkingPeer.RoundTripTime);
				}

				// Read after the writer is disposed so its buffered bytes are flushed into the
				// stream; MemoryStream.ToArray still works once the stream is closed.
				byte[] message = w.ToArray();
				logger.Log("getPlayerState message={0} RoundTripTime={1}", message.Length, PhotonNetwork.networkingPeer.RoundTripTime);
				return message;
			}
		}

		public void setPlayerState(byte[] message)
		{
			if (logger.LogEnabled) {
				logger.Log("setPlayerState message={0}", XDebug.LengthOf( message ));
			}
			
			using (MemoryStream r = new MemoryStream(message))
			{
				using (BinaryReader reader = new BinaryReader(r))
				{
					// Skips the id byte; only the time is kept on this object.
					reader.ReadByte ();
					roundTripTime = reader.ReadInt16();
				}
			}
			logger.Log("setPlayerState RoundTripTime={0}", roundTripTime);
		}
	}
}
