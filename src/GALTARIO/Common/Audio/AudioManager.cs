using UnityEngine;
using GALTARIO.Common.Unity;

namespace GALTARIO.Common.Audio
{
	/// <summary>
	/// Keeps one volume per track (music, effects, UI), starting from the ones the settings page
	/// saved, and plays the UI beep at the UI volume.
	/// </summary>
	public class AudioManager : UnitySingleton<AudioManager>
	{
		public AudioSource UISource;
		public AudioClip BeepClip;

		private static float _musicVolume = 1f;
		private static float _effectsVolume = 1f;
		private static float _uiVolume = 1f;

		protected override void Awake()
		{
			base.Awake();
			_musicVolume = PlayerPrefs.GetFloat("Music", _musicVolume);
			_effectsVolume = _uiVolume = PlayerPrefs.GetFloat("SoundFX", _effectsVolume);
		}

		public static void PlayAudioBeep()
		{
			AudioManager manager = Instance;
			if (manager != null && manager.UISource != null && manager.BeepClip != null && _uiVolume > 0)
			{
				manager.UISource.PlayOneShot(manager.BeepClip, _uiVolume);
			}
		}

		public static void SetMusicVolume(float volume)
		{
			_musicVolume = volume;
		}

		public static void SetEffectsVolume(float volume)
		{
			_effectsVolume = volume;
		}

		public static float EffectsVolume { get { return _effectsVolume; } }

		public static void SetUIVolume(float volume)
		{
			_uiVolume = volume;
		}
	}
}
