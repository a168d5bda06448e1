/*
 * Implements the record service on the Everyplay plugin. Each public method calls a private Ep
 * wrapper that checks Everyplay's own state before acting, so stopping, pausing or resuming at the
 * wrong moment only logs or does nothing. Recording starts only when the local RecordReplayEnabled
 * setting is on, and the event handlers only log.
 */
using System;
using UnityEngine;
using static GALTARIO.Game.Model.Storage;
using GALTARIO.Util;

namespace GALTARIO.Common.Service.Record
{
	public class RecordManager : AbstractService, IRecordService
	{
		private Texture2D previousThumbnail;
		private bool recordingSupported = true;

		public void Init() 
		{
			EpInitialize();
		}
		
		public void StartRecording()
		{
			EpStartRecording();
		}
		
		public void StopRecording() 
		{
			EpStopRecording();
		}
		
		public void PauseRecording()
		{
			EpPauseRecording();
		}
		
		public void ResumeRecording()
		{
			EpResumeRecording();
		}

		public void Show()
		{
			EpShow();
		}

		public void ShowSharingDialog()
		{
			EpShowSharingDialog();
		}

		// MARK: - Private methods
		
		//  EVERY PLAY
		private void EpInitialize()
		{
			// Each call subscribes the handlers again, so calling Init twice makes each event log
			// twice.
			if (Everyplay.IsSupported() && recordingSupported)
			{
				Debug.Log("********** Setup EveryPlay event handlers");
				Everyplay.ReadyForRecording += OnReadyForRecording;
				Everyplay.RecordingStarted  += OnRecordingStarted;
				Everyplay.RecordingStopped  += OnRecordingStopped;
			}
			else
			{
				Debug.Log ("********** EveryPlay recording is not supported on this platform/device!");
			}
		}

		private void EpShowSharingDialog()
		{
			Everyplay.ShowSharingModal();
		}

		private void EpShow()
		{
			// Opens Everyplay at its game feed path.
			Everyplay.ShowWithPath("/feed/game");
		}
		
		private void EpStartRecording()
		{
			if (!recordingSupported)
			{
				Debug.Log("********** EveryPlay Recording is not supported on this platform/device!");
				return;
			}
			
			// do nothing if pref 'record replay' is turned off
			if(!LocalSettings.GetInfo().RecordReplayEnabled)
			{
				return;
			}
			
			// a recording paused at the last match's end is stopped, so the new match records itself
			if (Everyplay.IsPaused())
				EpStopRecording();
			// All three checks must pass. A call while already recording does nothing, so a
			// repeated StartRecording never restarts the clip.
			if (Everyplay.IsSupported() && 
				Everyplay.IsRecordingSupported()&& 
				!Everyplay.IsRecording())
			{
				Debug.Log ("********** Start Recording");
				Everyplay.StartRecording();
			}
		}
		
		private void EpStopRecording() 
		{
			// With nothing recording, this only logs, so StopRecording may be called at any time.
			if (Everyplay.IsRecording())
			{
				Everyplay.StopRecording();
				Debug.Log ("********** Stop Recording");
			}
			else
			{
				Debug.Log ("********** Stop Recording called but no Recording on");
			}
		}
		
		private void EpPauseRecording()
		{
			// Pausing needs an active recording, and resuming below needs a paused one; otherwise
			// nothing happens and nothing is logged.
			if (Everyplay.IsRecording())
			{
				Everyplay.PauseRecording ();
				Debug.Log ("******** Recording was paused");
			}
		}
		
		private void EpResumeRecording()
		{
			if (Everyplay.IsPaused())
			{
				Everyplay.ResumeRecording();
				Debug.Log ("******** Recording was Resumed");
			}
		}

		private void SendMetadata(string key, string value)
		{
			String concatenatedMeta = "Apuva";
			Debug.Log ("******** Metadata value: " + concatenatedMeta);
			Everyplay.SetMetadata(key, concatenatedMeta);
		}
		
		// EVERYPLAY EVENT HANDLER
		private void OnRecordingStarted() 
		{
			Debug.Log ("******** Recording was started");
		}
		
		private void OnRecordingStopped() 
		{
			Debug.Log ("******** Recording ended");
		}
		
		private void OnReadyForRecording(bool enabled) 
		{
			// Logs only when recording becomes enabled and supported; a disabled notice is
			// ignored.
			if (enabled)
			{
				if (Everyplay.IsSupported() && Everyplay.IsRecordingSupported())
				{
					Debug.Log ("******** Recording is now Enabled on this Device");
				}
			}
		}
	}
}
