/*
 * Sets up the scene's shared services and provides test hooks for driving them.
 * instantiateComponents starts each service only when ServiceLocator holds none, so services
 * created elsewhere are kept and reused; analytics and the store are further gated by flags. The
 * level hooks report to analytics, DownloadJson sends a GET through the HTTP service and logs the
 * outcome through OnSuccess or OnFail, and TestSave and TestLoad call Storage directly. These
 * hooks assume the matching service is already registered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using GALTARIO.Common.Service;

using GALTARIO.Common.Service.Http;
using GALTARIO.Common.Service.Analytics;
using GALTARIO.Common.Service.Store;

using GALTARIO.Game.Service.PhotonPUN;

using GALTARIO.Game.Service.Persistence;
using GALTARIO.Game.Model;

using GALTARIO.Game.Scene;

namespace Testing.Models
{
	public class TestSceneLoader : DefaultSceneLoader
	{
		private static Action<bool> _storeListenerStatus;
		/// <summary>
		/// When false, instantiateComponents skips the in-app store and leaves ServiceLocator.Store
		/// as it was.
		/// </summary>
		public bool Store = true;

		public TestSceneLoader()
		{
		}
		
		/// <summary>
		/// HTTP and persistence always start first; analytics then depends on the inherited
		/// Analytics flag, Photon always starts, and the store depends on Store.
		/// </summary>
		protected override void instantiateComponents()
		{
			InitHttp();
			InitPersistence();
			
			if(Analytics)
			{
				InitAnalytics();
			}
			
			InitPhoton();
			
			if(Store)
			{
				InitStore();
			}
		}
		
		private void InitHttp()
		{
			if(ServiceLocator.HTTP == null)
			{
				HttpService http = new HttpService();
				ServiceLocator.HTTP = http;
				http.Start();
			}
		}
		
		private void InitAnalytics()
		{
			if(ServiceLocator.Analytics == null)
			{
				AnalyticsService analytics = new AnalyticsService();
				ServiceLocator.Analytics = analytics;
				analytics.Start();
			}
		}
		
		private void InitPhoton()
		{
			if(ServiceLocator.Photon == null)
			{
				ServiceLocator.Photon = IPhotonService.CreateService();
				ServiceLocator.Photon.Start();
			}
		}

		private void InitPersistence()
		{
			if(ServiceLocator.Persistence == null)
			{
				Persistence persistence = new Persistence();
				ServiceLocator.Persistence = persistence;
				// The callback ignores the running flag, so every run-state change reloads the
				// saved game.
				persistence.RegisterRunStateListener((running) =>
				{
					Storage.LoadGame();
				});
				persistence.Start();
			}
		}
		
		private void InitStore()
		{
			if(ServiceLocator.Store == null && Store)
			{
				OpenIABStore store = new AmazonStore();
				ServiceLocator.Store = store;
				ServiceLocator.Store.Start();
			}
		}

		/// <summary>
		/// Methods to measure the level
		/// </summary>
		public void EventOpenLevel(int num) 
		{
			// Level 3 is reported as "Level.Single.Test3"; EventCloseLevel builds the same name,
			// so start and completion pair up by number.
			ServiceLocator.Analytics.LevelStarted("Level.Single.Test"+num);
		}

		public void EventCloseLevel(int num) 
		{
			ServiceLocator.Analytics.LevelCompleted("Level.Single.Test"+num);
		}

		/// <summary>
		/// TestHttp - not remove
		/// </summary>
		public void DownloadJson()
		{
			Debug.Log("Download started...");
			
			ServiceLocator.HTTP.Get("http://localhost/api/en/campaigns", null, OnSuccess, OnFail);
		}
		
		private void OnSuccess(object rawData, Dictionary<string, string> headers)
		{
			Debug.Log("OnSuccess!");
			
			// rawData must be a List<object>; any other type makes this cast throw.
			List<object> data = (List<object>)rawData;
			
			Debug.Log("Got " + data.Count + " campaigns:");
			for(int i=0; i<data.Count; i++)
			{
				Dictionary<string, object> campaign = data[i] as Dictionary<string, object>;
				
				Debug.Log(campaign.GetType());
			
				foreach(KeyValuePair<string, object> kvp in campaign)
				{
					Debug.Log(kvp.Key + ": " + kvp.Value);
				}
			}
		}
		
		private void OnFail(int status, Dictionary<string, string> headers)
		{
			Debug.Log("OnFail! " + status);
			
			foreach(KeyValuePair<string, string> kvp in headers)
			{
				Debug.Log(kvp.Key + ": " + kvp.Value);
			}
		}
		
		private void OnProgress(float progress)
		{
		}
		
		private IEnumerator download()
		{
			WWW www = new WWW("http://localhost/api/en/campaigns");

			yield return www;

			foreach (var entry in www.responseHeaders) {
				Debug.Log(entry.Key + ": " + entry.Value);
			}
		}
		
		
		
		/// <summary>
		/// Test Persistence - not remove
		/// </summary>
		public void TestSave()
		{
			// Saves through Storage at once; a later TestLoad, or the persistence run-state
			// callback, reads the saved game back.
			Storage.SaveGame();
		}
		
		public void TestLoad()
		{
			Storage.LoadGame();
		}

	}
}
