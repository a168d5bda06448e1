/*
 * A MonoBehaviour that forwards pause, resume, stop and share requests to the record service. It
 * does nothing unless that service exists and the local RecordReplayEnabled setting is on.
 */
using UnityEngine;
using static GALTARIO.Game.Model.Storage;


namespace GALTARIO.Common.Service.Record
{
	public class EveryplayHelper : MonoBehaviour
	{

		// MARK: - Public methods
		
		public bool IsAvailable()
		{
			// Checked first so the settings lookup runs only when a record service is present.
			if (ServiceLocator.Record == null) 
			{
				return false;
			}
			
			GALTARIO.Game.Model.PersistentLocalSettingsInfo gameModel = LocalSettings.GetInfo();
			return gameModel.RecordReplayEnabled;
		}
		
		public void PauseEveryplay() 
		{
			if (IsAvailable())
			{
				Debug.LogWarning("***** Everypaly record paused @EveryplayHelper");
				ServiceLocator.Record.PauseRecording();
			}
		}
		
		public void ResumeEveryplay()
		{
			if (IsAvailable())
			{
				Debug.LogWarning("***** Everypaly record Resumed @EveryplayHelper");
				ServiceLocator.Record.ResumeRecording();
			}
		}
		
		public void StopEveryplay()
		{
			if(IsAvailable())
			{
				Debug.LogWarning("***** Everypaly record Stop @EveryplayHelper");
				ServiceLocator.Record.StopRecording();
			}
		}
		
		public void ShareEveryplay()
		{
			if (IsAvailable())
			{
				Debug.LogWarning("***** Everypaly record Share @EveryplayHelper");
				// The recording is stopped before the sharing dialog opens.
				ServiceLocator.Record.StopRecording();
				ServiceLocator.Record.ShowSharingDialog();
			}
		}
	}
}
