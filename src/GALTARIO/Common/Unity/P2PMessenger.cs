/*
 * Sends messages identified by a short id between peers, optionally carrying one int, long,
 * double, string or byte array, and hands each arrival to the dispatcher registered for that
 * parameter type. Create picks the online or offline variant from PhotonNetwork.offlineMode and
 * chains the given handlers onto it. Online, sendMessage calls photonView.RPC on
 * "_recvMessageRPC", and the receiving overload forwards to dispatchMessage, which invokes the
 * matching delegate. P2PMessengerOffline overrides every sendMessage to skip the network and
 * dispatch straight to itself, and only when the target is Me. The convert pair packs two ints
 * into a long and splits it back.
 */
using GALTARIO.Util;
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Logger = GALTARIO.Util.Logger;

namespace GALTARIO.Common.Unity
{
	/**
	 * Implementation for peer-to-peer messaging over PhotonNetwork.
	 * 
	 * <p> This class wraps calls to PhotonNetwork.RPC(). It provides dispatchers for different
	 * types of messages that can be sent. </p>
	 * 
	 * <p> Notes:
	 * 	 - For communication Local => Local, you must use P2PMessengerOffline
	 * </p>
	 */
	public class P2PMessenger : MonoBehaviour, IP2PMessenger
	{
		public static P2PMessenger Create(GameObject parent,
			string name,
			Action<short> defaultDispatcher = null,
			Action<short, int> intDispatcher = null,
			Action<short, long> longDispatcher = null,
			Action<short, double> doubleDispatcher = null,
			Action<short, string> stringDispatcher = null,
			Action<short, byte[]> byteArrayDispatcher = null)
		{
			P2PMessenger createdMessenger;

			// In offline mode, a plain P2PMessenger left on parent is destroyed immediately so it
			// does not sit next to the offline one. AddOrCreate then returns any
			// P2PMessengerOffline already there, or adds one.
			if (PhotonNetwork.offlineMode)
			{
				createdMessenger = parent.GetComponent<P2PMessenger>();
				if (createdMessenger != null && !(createdMessenger is P2PMessengerOffline))
				{
					// cleanup from prior config
					UnityEngine.Object.DestroyImmediate(createdMessenger);
				}
				createdMessenger = parent.AddOrCreate<P2PMessengerOffline>();
			}
			else {

				createdMessenger = parent.AddOrCreate<P2PMessenger>();
			}
			
			// Handlers are combined with +=, so calling Create again on the same object adds to
			// the existing handlers rather than replacing them; a null argument leaves that
			// dispatcher as it was.
			createdMessenger.defaultDispatcher += defaultDispatcher;
			createdMessenger.intDispatcher += intDispatcher;
			createdMessenger.longDispatcher += longDispatcher;
			createdMessenger.doubleDispatcher += doubleDispatcher;
			createdMessenger.stringDispatcher += stringDispatcher;
			createdMessenger.byteArrayDispatcher += byteArrayDispatcher;
			return createdMessenger;
		}

		private static Logger logger = LogManager.GetCurrentClassLogger();
		
		/// <summary>
		/// Can be assigned in the inspector; otherwise Start looks it up through getPhotonView.
		/// </summary>
		[SerializeField]
		protected PhotonView photonView = null;
		
		/**
		 * @see IP2PMessenger#dispatcher
		 */
		protected Action<short> defaultDispatcher;
		
		/**
		 * @see IP2PMessenger#intDispatcher
		 */
		protected Action<short, int> intDispatcher;
		
		/**
		 * @see IP2PMessenger#longDispatcher
		 */
		protected Action<short, long> longDispatcher;
		
		/**
		 * @see IP2PMessenger#doubleDispatcher
		 */
		protected Action<short, double> doubleDispatcher;
		
		/**
		 * @see IP2PMessenger#stringDispatcher
		 */
		protected Action<short, string> stringDispatcher;
		
		/**
		 * @see IP2PMessenger#byteArrayDispatcher
		 */
		protected Action<short, byte[]> byteArrayDispatcher;
		
		/// <summary>
		/// sendMessage dereferences photonView, so sending needs Start to have run or the field to
		/// be set.
		/// </summary>
		void Start()
		{
			if (photonView == null)
			{
				photonView = getPhotonView();
			}
		}

		/* ***************************************************
		 *  IP2PMessenger
		 */
		/**
		 * @see IP2PMessenger#sendMessage()
		 */
		public virtual void sendMessage(short messageId, P2PTargets targets = P2PTargets.All)
		{
			logger.Log("-->sendMessage {0} targets={1} msg={2}"
				, this, targets, messageName(messageId));
			
			// The P2PTargets value is cast straight to PhotonTargets, so the two enums must keep
			// the same numeric values. Photon matches the remote call by method name and by the
			// types of the array's elements, so each parameter type needs its own _recvMessageRPC
			// overload with the same signature.
			photonView.RPC("_recvMessageRPC", (PhotonTargets)targets, new object[] {
				messageId
			});
		}

		/**
		 * @see IP2PMessenger#sendMessage()
		 */
		public virtual void sendMessage(short messageId, int parameter, P2PTargets targets = P2PTargets.All)
		{
			logger.Log("-->sendMessage {0} targets={1} msg={2} param={3} ({4})"
				, this, targets, messageName(messageId), parameter, parameter.GetType().Name);
			
			// The int keeps its type in the array, so on the receiver the int overload of
			// _recvMessageRPC handles it and intDispatcher gets the value.
			photonView.RPC("_recvMessageRPC", (PhotonTargets)targets, new object[] {
				messageId, parameter
			});
		}

		/**
		 * @see IP2PMessenger#sendMessage()
		 */
		public virtual void sendMessage(short messageId, long parameter, P2PTargets targets = P2PTargets.All)
		{
			logger.Log("-->sendMessage {0} targets={1} msg={2} param={3} ({4})"
				, this, targets, messageName(messageId), parameter, parameter.GetType().Name);
			
			photonView.RPC("_recvMessageRPC", (PhotonTargets)targets, new object[] {
				messageId, parameter
			});
		}

		/**
		 * @see IP2PMessenger#sendMessage()
		 */
		public virtual void sendMessage(short messageId, double parameter, P2PTargets targets = P2PTargets.All)
		{
			logger.Log("-->sendMessage {0} targets={1} msg={2} param={3} ({4})"
				, this, targets, messageName(messageId), parameter, parameter.GetType().Name);
			
			photonView.RPC("_recvMessageRPC", (PhotonTargets)targets, new object[] {
				messageId, parameter
			});
		}

		/**
		 * @see IP2PMessenger#sendMessage()
		 */
		public virtual void sendMessage(short messageId, string parameter, P2PTargets targets = P2PTargets.All)
		{
			photonView.RPC("_recvMessageRPC", (PhotonTargets)targets, new object[] {
				messageId, parameter
			});
		}

		/**
		 * @see IP2PMessenger#sendMessage()
		 */
		public virtual void sendMessage(short messageId, byte[] parameter, P2PTargets targets = P2PTargets.All)
		{
			// Sent like the other types; unlike the int, long and double sends, the string and
			// byte-array sends write no log line.
			photonView.RPC("_recvMessageRPC", (PhotonTargets)targets, new object[] {
				messageId, parameter
			});
		}
		
		/* ***************************************************
		 *  RPC handler methods
		 */
		[RPC]
		private void _recvMessageRPC(short messageId)
		{
			// Every receive overload forwards the id and value unchanged to the dispatchMessage of
			// the same type; the byte-array overload does so without logging.
			logger.Log("<--_recvMessageRPC {0} msg={1}"
				, this, messageName(messageId));
			dispatchMessage(messageId);
		}

		[RPC]
		private void _recvMessageRPC(short messageId, int parameter1)
		{
			logger.Log("<--_recvMessageRPC {0} msg={1} param1={2} ({3})"
				, this, messageName(messageId), parameter1, parameter1.GetType().Name);
			dispatchMessage(messageId, parameter1);
		}

		[RPC]
		private void _recvMessageRPC(short messageId, long parameter1)
		{
			logger.Log("<--_recvMessageRPC {0} msg={1} param1={2} ({3})"
				, this, messageName(messageId), parameter1, parameter1.GetType().Name);
			dispatchMessage(messageId, parameter1);
		}

		[RPC]
		private void _recvMessageRPC(short messageId, double parameter1)
		{
			logger.Log("<--_recvMessageRPC {0} msg={1} param1={2} ({3})"
				, this, messageName(messageId), parameter1, parameter1.GetType().Name);
			dispatchMessage(messageId, parameter1);
		}

		[RPC]
		private void _recvMessageRPC(short messageId, string parameter1)
		{
			logger.Log("<--_recvMessageRPC {0} msg={1} param1={2} ({3})"
				, this, messageName(messageId), parameter1, parameter1.GetType().Name);
			dispatchMessage(messageId, parameter1);
		}

		[RPC]
		private void _recvMessageRPC(short messageId, byte[] parameter1)
		{
			dispatchMessage(messageId, parameter1);
		}

		/* ***************************************************
		 *  call the registered dispatchers of each type
		 */
		protected void dispatchMessage(short messageId)
		{
			// The delegate is invoked without a null check, so a dispatcher for a type must be
			// registered before a message of that type arrives or is sent to Me offline.
			defaultDispatcher(messageId);
		}

		protected void dispatchMessage(short messageId, int parameter1)
		{
			intDispatcher(messageId, parameter1);
		}

		protected void dispatchMessage(short messageId, long parameter1)
		{
			longDispatcher(messageId, parameter1);
		}

		protected void dispatchMessage(short messageId, double parameter1)
		{
			doubleDispatcher(messageId, parameter1);
		}

		protected void dispatchMessage(short messageId, string parameter1)
		{
			stringDispatcher(messageId, parameter1);
		}

		protected void dispatchMessage(short messageId, byte[] parameter1)
		{
			byteArrayDispatcher(messageId, parameter1);
		}
		
		/* ***************************************************
		 *  Support functions
		 */
		protected static string messageName(short messageId)
		{
			// Just the decimal id, so 12 becomes "12"; it labels the log lines.
			return messageId.ToString();
		}
		
		protected PhotonView getPhotonView()
		{
			// PhotonView.Get looks for the view on this GameObject; when none is found, an error
			// is logged and null is returned.
			PhotonView view = PhotonView.Get(this);
			if (view == null)
			{
				logger.LogError("Unable to get PhotonView for {0}", this);
			}
			return view;
		}
		
		/**
		 * Convert two 32bit integers into a 64bit integer.
		 */
		public static long convert(int lowValue, int highValue)
		{
			// Starts from the eight bytes of a zero long, writes the low int into bytes 0-3 and
			// the high int into bytes 4-7, then reads them back as one long. On a little-endian
			// machine convert(1, 2) gives 0x0000000200000001 = 8589934593, and convert(-1, 0)
			// gives 4294967295, because the low half's bits are copied rather than sign-extended.
			long longValue = 0;
			byte[] longByteArray = BitConverter.GetBytes(longValue);
			
			// Use array copy to split long values
			Array.Copy(BitConverter.GetBytes(lowValue), 0, longByteArray, 0, 4);
			Array.Copy(BitConverter.GetBytes(highValue), 0, longByteArray, 4, 4);
			
			longValue = BitConverter.ToInt64(longByteArray, 0);
			
			return longValue;
		}

		/**
		 * Convert a 64bit integer into two 32bit integers.
		 */
		public static void convert(long longValue, out int lowValue, out int highValue)
		{
			// Reads the same byte positions the packing overload writes, so the two round-trip:
			// 8589934593 splits into lowValue 1 and highValue 2, and -1 splits into -1 and -1.
			byte[] longBytes = System.BitConverter.GetBytes(longValue);
			lowValue  = BitConverter.ToInt32(longBytes, 0);
			highValue = BitConverter.ToInt32(longBytes, 4);
		}
	}
	
	public class P2PMessengerOffline : P2PMessenger
	{
		private static Logger logger = LogManager.GetCurrentClassLogger();
		
		/* ***************************************************
		 *  IP2PMessenger
		 */
		public override void sendMessage(short messageId, P2PTargets targets = P2PTargets.All)
		{
			// send it to yourself in offline mode
			if (targets == P2PTargets.Me)
			{
				logger.Log("-->sendMessage {0} TO-ME msg={2}"
					, this, targets, messageName(messageId));
				
				dispatchMessage(messageId);
			}
		}

		public override void sendMessage(short messageId, int parameter, P2PTargets targets = P2PTargets.All)
		{
			// send it to yourself in offline mode
			if (targets == P2PTargets.Me)
			{
				logger.Log("-->sendMessage {0} TO-ME msg={2} param={3} ({4})"
					, this, targets, messageName(messageId), parameter, parameter.GetType().Name);
				
				dispatchMessage(messageId, parameter);
			}
		}

		public override void sendMessage(short messageId, long parameter, P2PTargets targets = P2PTargets.All)
		{
			// send it to yourself in offline mode
			if (targets == P2PTargets.Me)
			{
				logger.Log("-->sendMessage {0} TO-ME msg={2} param={3} ({4})"
					, this, targets, messageName(messageId), parameter, parameter.GetType().Name);
				
				dispatchMessage(messageId, parameter);
			}
		}

		public override void sendMessage(short messageId, double parameter, P2PTargets targets = P2PTargets.All)
		{
			// send it to yourself in offline mode
			if (targets == P2PTargets.Me)
			{
				logger.Log("-->sendMessage {0} TO-ME msg={2} param={3} ({4})"
					, this, targets, messageName(messageId), parameter, parameter.GetType().Name);
				
				dispatchMessage(messageId, parameter);
			}
		}

		public override void sendMessage(short messageId, string parameter, P2PTargets targets = P2PTargets.All)
		{
			// send it to yourself in offline mode
			if (targets == P2PTargets.Me)
			{
				logger.Log("-->sendMessage {0} TO-ME msg={2} param={3} ({4})"
					, this, targets, messageName(messageId), parameter, parameter.GetType().Name);
				
				dispatchMessage(messageId, parameter);
			}
		}

		public override void sendMessage(short messageId, byte[] parameter, P2PTargets targets = P2PTargets.All)
		{
			// send it to yourself in offline mode
			if (targets == P2PTargets.Me)
			{
				// Logs the array length instead of its contents.
				logger.Log("-->sendMessage {0} TO-ME msg={2} param.len={3} ({4})"
					, this, targets, messageName(messageId), parameter.Length, parameter.GetType().Name);
				
				dispatchMessage(messageId, parameter);
			}
		}
	}
}
