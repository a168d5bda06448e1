/*
 * Shows the machine's IPv4 address in a UI Text, looked up once in Awake through DNS on the host
 * name. If there are several IPv4 entries the last one is shown, and "?" stays if there are none.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Net;
using System.Net.Sockets;


namespace GALTARIO.UI.Test
{
	public class ShowIpAddress : MonoBehaviour
	{
		public Text TextLabel;
		public string textFormat = "IP={0}";

		private string localIP = "?";

		private void Awake()
		{
			IPHostEntry host = Dns.GetHostEntry (Dns.GetHostName ());
			foreach (IPAddress ip in host.AddressList)
			{
				if (ip.AddressFamily == AddressFamily.InterNetwork)
				{
					localIP = ip.ToString();
				}
			}

			if (TextLabel == null) {
				TextLabel = GetComponent<Text> ();
			}

			if (TextLabel != null) {
				// A label text such as "Addr {0}" becomes the format in place of textFormat.
				if (TextLabel.text.IndexOf ("{0") < TextLabel.text.IndexOf ("}")) {
					textFormat = TextLabel.text;
				}

				TextLabel.text = string.Format(textFormat, localIP);
			} else {
				Debug.LogError ("Unable to find Text component: " + gameObject.name);
				enabled = false;
			}
		}
	}
}
