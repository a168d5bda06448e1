/*
 * Interface for a recording service: init, start, stop, pause, resume, and show or share.
 */
namespace GALTARIO.Common.Service
{
    public interface IRecordService
    {
        void Init();

        void StartRecording();

        void StopRecording();

        void PauseRecording();

        void ResumeRecording();

        void Show();

        void ShowSharingDialog();
    }
}
