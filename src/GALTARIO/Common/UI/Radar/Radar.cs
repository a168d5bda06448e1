/*
 * Gives trackables a static Track/Untrack entry that fans each call out to every Minimap and
 * Detector under the object tagged "Radar". The instance is found by tag on the first Track that
 * needs it. Init caches the child components once, and OnDestroy clears the static so a later
 * Track searches again.
 */
namespace GALTARIO.Common.UI.Radar {
	using UnityEngine;

	public class Radar : MonoBehaviour {
		private static Radar _instance;
		private Minimap[] _minimaps;
		private Detector[] _detectors;

		void Awake() {
			Init();
		}
		
		public static void Track(RadarTrackable obj) {
			if (_instance == null && GameObject.FindWithTag("Radar")) {
				_instance = GameObject.FindWithTag("Radar").GetComponent<Radar>();
			}
			if (_instance == null) {
				Debug.Log("Radar not found, disable me: Radar");
				return;
			}
			// Fills the arrays even if Awake has not yet run on the found instance; it does
			// nothing once both are set.
			_instance.Init();
			for (int i = 0; i < _instance._minimaps.Length; ++i) {
				_instance._minimaps[i].TrackObject(obj);
			}
			for (int i = 0; i < _instance._detectors.Length; ++i) {
				_instance._detectors[i].TrackObject(obj);
			}
		}

		public static void Untrack(RadarTrackable obj) {
			// Before any Track has found an instance, Untrack does nothing.
			if (_instance == null) {
				return;
			}
			for (int i = 0; i < _instance._minimaps.Length; ++i) {
				_instance._minimaps[i].UntrackObject(obj);
			}
			for (int i = 0; i < _instance._detectors.Length; ++i) {
				_instance._detectors[i].UntrackObject(obj);
			}
		}
		
		private void Init() {
			if (_minimaps == null) {
				_minimaps = GetComponentsInChildren<Minimap>();
			}
			if (_detectors == null) {
				_detectors = GetComponentsInChildren<Detector>();
			}
		}
		
		private void OnDestroy() {
			_instance = null;
		}
	}
}
