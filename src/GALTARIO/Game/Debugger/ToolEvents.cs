/*
 * Collects tamper detections and reports them to listeners and to the backend analytics endpoint.
 * At Start it attaches a ValidationDetector to the parent object, or to itself at the root, and
 * reports at once if the platform says the build is not genuine. Each On* method maps one
 * detection to a numeric code. The private Setup notifies local listeners and then sends the code
 * through the public Setup, which posts it after a random delay.
 */
using UnityEngine;
using GALTARIO.Util;
using System;
using GALTARIO.Common.Unity;
using GALTARIO.Common.Service;
using static GALTARIO.Game.Model.Storage;

using CodeStage.AntiCheat.ObscuredTypes;

namespace GALTARIO.Game.Debugger
{
	public class ToolEvents : UnitySingleton<ToolEvents>
	{
		private System.Action<int> listener;

		private ObscuredString _setupUrl = (string)GameConfig.ApiServerAddress + "analytics";

		/// <summary>
		/// Listeners are combined into one delegate, and each of them is called once per detection.
		/// </summary>
		public void Listen(Action<int> callback)
		{
			listener += callback;
		}

		override protected void Start()
		{
			base.Start();

			UnityEngine.Transform p = gameObject.transform.parent;
			if(p == null)
			{
				p = gameObject.transform;
			}
			
			p.gameObject.AddOrCreate<ValidationDetector>();

			if (Application.genuineCheckAvailable && ! Application.genuine) {
				OnGenuine();
			}
		}

		public void Setup(int eventId, object eventValue)
		{
			XDebug.LogError("Setup eventId={0} eventValue={1}", eventId, eventValue);

			// this is for backend cheat analysis and tracking of matches that include cheat attempts
			if (ServiceLocator.HTTP != null)
			{
				// The post waits p + Random.Range(p/2, 2p), which with p = 2 is between 3 and 6
				// seconds.
				float p = 2f;
				Coroutines.delayedExecute(new WaitForSeconds( p + UnityEngine.Random.Range(p/2, 2*p) ), () => 
				{ 
					var getParams = new System.Collections.Generic.Dictionary<string, string>();
					getParams.Add("did", SystemInfo.deviceUniqueIdentifier);
					getParams.Add("event", eventId.ToString());
					getParams.Add("data", eventValue.ToString());
					
					// Sends the device id, the event id and the value; success and failure replies
					// are both ignored.
					ServiceLocator.HTTP.SecurePost((string)_setupUrl, getParams, (object response, System.Collections.Generic.Dictionary<string, string> headers) => 
					{
			        }, (int status, System.Collections.Generic.Dictionary<string, string> headers) => 
					{
			        });
				});
			}

		}

		/// <summary>
		/// Every local detection goes to the backend as event 1, with its own code carried as the
		/// data value.
		/// </summary>
		private void Setup(int eventType) {
			if (listener != null)
				listener(eventType);

			if (ServiceLocator.HTTP != null)
			{
				this.Setup(1, eventType.ToString());
			}			
		}

		public void OnSpeed() 
		{
			Setup(1);
		}		
		
		public void OnInjection() {
			Setup(2);
		} 
		public void OnObscuredType()
		{
			Setup(3);
		}
		public void OnValidation()
		{
			Setup(4);
		}
		public void OnGenuine()
		{
			Setup(5);
		}
	}
}
