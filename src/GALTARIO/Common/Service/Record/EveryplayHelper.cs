using UnityEngine;
using GALTARIO.Common.Controller.Facebook;
using GALTARIO.Game.Model.Storage;


namespace GALTARIO.Common.Service.Record
{
	public class EveryplayHelper : MonoBehaviour
	{

		// MARK: - Public methods
		
		public bool IsAvailable()
		{
			if (ServiceLocator.Record == null) 
			{
				return false;
			}
			
			GameInfoModel gameModel = LocalSettings.GetInfo();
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
				ServiceLocator.Record.StopRecording();
				ServiceLocator.Record.ShowSharingDialog();
			}
		}
	}
}
