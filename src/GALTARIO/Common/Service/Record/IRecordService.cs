/*
 * Recording contract: set up, start, stop, pause and resume a replay, plus show the feed and the
 * sharing dialog.
 */
using UnityEngine;

namespace GALTARIO.Common.Service.Record
{
	public interface IRecordService : IService
	{

        void Init();

		void StartRecording ();
		void StopRecording ();

        void PauseRecording ();
		void ResumeRecording();

        void Show();
		void ShowSharingDialog ();
	}
}
