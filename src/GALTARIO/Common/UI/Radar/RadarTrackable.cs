namespace GALTARIO.Common.UI.Radar {
	using UnityEngine;

	/// <summary>
	/// Registers the object with the radar while it is enabled; Track is skipped in OnEnable before
	/// Start so the first registration happens only once.
	/// </summary>
	public class RadarTrackable : MonoBehaviour {
		public RadarObjectType Type;
		public Sprite CustomSprite;
		public bool ShowInMinimap = true;
		public bool ShowInDetector = true;
		public string RadarName;
		private bool _isStarted;

		//avoid tracking being removed
		private void OnDestroy() {
			Radar.Untrack(this);
		}

		private void Start() {
			//also avoid tracking being removed
			Radar.Track(this);
			
			_isStarted = true;
		}
		
		//or tracking not being added after disabled and enabled again
		private void OnEnable() {
			if (_isStarted) {
				Radar.Track(this);
			}
		}
		
		private void OnDisable() {
			Radar.Untrack(this);
		}
	}
}
