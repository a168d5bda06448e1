/*
 * Shows a label over the quest item nearest the player, or an arrow pointing toward it when it is
 * off screen. Radar feeds objects in through TrackObject and UntrackObject. A PLAYER object
 * becomes the reference point and QUEST_ITEM objects join the list; other types are ignored. Each
 * Update picks the closest object whose ShowInDetector is set and projects it to viewport space
 * with MainCamera. It then either places the name/distance indicator inside this rect or rotates
 * the arrow around its centre.
 */
namespace GALTARIO.Common.UI.Radar {
	using UnityEngine;
	using System.Collections.Generic;
	using UnityEngine.UI;
	using System;

	public class Detector : MonoBehaviour {
		public Camera MainCamera;
		public GameObject IndicatorPrefab;
		public GameObject ArrowIndicatorPrefab;

		public bool ShowIndicator = false;
		public float ArrowIndicatorRadius = 200f;
		
		private RectTransform _rect;
		private List<RadarTrackable> _tracked;
		private RadarTrackable _referencePoint;
		private RectTransform _indicatorUI;
		private RectTransform _arrowUI;
		private Text _targetName;
		private Text _targetDistance;
		private Vector3 viewPos;
		private Vector3 diffPos;
		private Vector3 objPos;
		private Vector3 centerPos;
		private Vector3 _screenCenter = new Vector3(0.5f, 0.5f, 0f);

		void Awake() {
			if (MainCamera == null) {
				// Camera lookup order: the assigned field, then the MainCamera-tagged object when
				// more than one camera exists, then Camera.main. The player's child camera is the
				// last fallback. Exceptions from the tag lookup, such as no tagged object, are
				// swallowed.
				if(Camera.allCamerasCount > 1){
					try {
						MainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
					} catch(Exception) {

					}
				} else {
					MainCamera = Camera.main;
				}
			}
			
			if(MainCamera == null) {
				MainCamera = getPlayerCamera();
			}

			_tracked = new List<RadarTrackable>();
			
			_rect = this.GetComponent<RectTransform>();
			
			_indicatorUI = (Instantiate(IndicatorPrefab) as GameObject).GetComponent<RectTransform>();
			_targetName = _indicatorUI.transform.FindChild("Name").GetComponent<Text>();
			_targetDistance = _indicatorUI.transform.FindChild("Distance").GetComponent<Text>();
			// worldPositionStays false keeps the prefab's local layout under this canvas object.
			// Both instances start hidden.
			_indicatorUI.transform.SetParent(this.transform, false);
			_indicatorUI.gameObject.SetActive(false);

			_arrowUI = (Instantiate(ArrowIndicatorPrefab) as GameObject).GetComponent<RectTransform>();
			_arrowUI.transform.SetParent(this.transform, false);
			_arrowUI.gameObject.SetActive(false);
		}

		void Update() {
			// With no centre or nothing tracked both the label and the arrow are hidden.
			if (_referencePoint == null || _tracked.Count == 0) {
				if (_indicatorUI.gameObject.activeSelf) {
					_indicatorUI.gameObject.SetActive(false);
				}
				_arrowUI.gameObject.SetActive(false);
				return;
			}

			centerPos = _referencePoint.transform.position;
			
			// Starting at float.MaxValue lets the first visible object win. On equal distances the
			// earlier list entry is kept.
			float closestDist = float.MaxValue;
			RadarTrackable trackedObj = null;
			for (int i = 0; i < _tracked.Count; ++i) {
				if (_tracked[i].ShowInDetector) {
					objPos = _tracked[i].transform.position;
					diffPos = objPos - centerPos;
					float dist = diffPos.magnitude;
					if (dist < closestDist) {
						//store info of the closest target
						closestDist = dist;
						trackedObj = _tracked[i];
					}
				}
			}
			// Every tracked object has ShowInDetector off, so nothing is shown.
			if (trackedObj == null) {
				_indicatorUI.gameObject.SetActive(false);
				_arrowUI.gameObject.SetActive(false);
				return;
			}

			viewPos = MainCamera.WorldToViewportPoint(trackedObj.transform.position);
			
			if (IsOffScreen(viewPos)) {
				_indicatorUI.gameObject.SetActive(false);
				
				if (ShowIndicator) {
					_arrowUI.gameObject.SetActive(true);

					// Behind the camera the projected x and y come out mirrored. Flipping them
					// makes the arrow point to the object's real side, so x 0.2 becomes 0.8.
					if (viewPos.z < 0f) {
						viewPos.x = 1f - viewPos.x;
						viewPos.y = 1f - viewPos.y;
					}

					Vector3 _normalized = (viewPos - _screenCenter).normalized;
					
					// Atan2 gives the angle from the screen centre. Subtracting 90 turns the
					// arrow's up axis onto that direction: an object to the right gives angle 0,
					// and the -90 rotation points up toward +x.
					float angle = Mathf.Atan2(_normalized.y, _normalized.x) * Mathf.Rad2Deg;
					
					_arrowUI.transform.rotation = Quaternion.Euler(0, 0, angle - 90);
				
					// The arrow sits ArrowIndicatorRadius units from the centre along the
					// direction it points.
					_arrowUI.anchoredPosition = _arrowUI.transform.up * ArrowIndicatorRadius;

					Debug.Log(viewPos);
				}

				return;
			}
			_arrowUI.gameObject.SetActive(false);

			//show name and distance
			_targetName.text = (trackedObj.RadarName.Length > 0) ? trackedObj.RadarName : trackedObj.name;
			// The distance is truncated, so 12.9 shows as "12m".
			_targetDistance.text = (int)closestDist + "m";

			//show indicator over tracked
			viewPos = MainCamera.WorldToViewportPoint(trackedObj.transform.position);
			// Maps viewport 0..1 to an offset from the rect's middle. With x 0.75 and width 800
			// this gives 600 - 400 = 200.
			viewPos.x = (viewPos.x * _rect.rect.width) - (_rect.rect.width * 0.5f);
			viewPos.y = (viewPos.y * _rect.rect.height) - (_rect.rect.height * 0.5f);
			_indicatorUI.anchoredPosition = viewPos;
			_indicatorUI.gameObject.SetActive(true);
		}

		public void TrackObject(RadarTrackable obj) {
			if (obj.Type == RadarObjectType.PLAYER) {
				SetAsCenter(obj);
			} else if (obj.Type == RadarObjectType.QUEST_ITEM) {
				if (!_tracked.Contains(obj)) {
					_tracked.Add(obj);
				}
			}
		}

		/// <summary>
		/// Points behind the camera count as off screen. Coordinates of exactly 0 or 1 count as on
		/// screen.
		/// </summary>
		public bool IsOffScreen(Vector3 point) {
			if (point.z < 0) {
				return true;
			}
			if (point.x < 0 || point.x > 1) {
				return true;
			}
			if (point.y < 0 || point.y > 1) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Clamps a screen-pixel position to a 20-pixel margin; coordinates already inside keep
		/// their values. The z &lt; 0 negation changes only which edge tests match, because m_X and
		/// m_Y are read before it.
		/// </summary>
		private Vector2 ArrowInRect(Vector3 screenpos) {
			float m_X = screenpos.x;
			float m_Y = screenpos.y;

			float m_Edge = 20f;

			if (screenpos.z < 0f) {
				screenpos = -screenpos;
			}

			if (screenpos.x > Screen.width) {
				m_X = Screen.width - m_Edge;
			}

			if (screenpos.x < 0) {
				m_X = m_Edge;
			}

			if (screenpos.y > Screen.height) {
				m_Y = Screen.height - m_Edge;
			}

			if (screenpos.y < 0) {
				m_Y = m_Edge;
			}

			return new Vector3(m_X, m_Y, 0f);
		}

		public void UntrackObject(RadarTrackable obj) {
			// Only the list is changed; an object set as the reference point stays the centre.
			_tracked.Remove(obj);
		}

		public void SetAsCenter(RadarTrackable obj) {
			_referencePoint = obj;
		}

		private Camera getPlayerCamera() {
			GameObject obj = GameObject.FindGameObjectWithTag("Player");
			if(obj) {
				// Returns null when no Player-tagged object exists or it has no child camera.
				return obj.GetComponentInChildren<Camera>();
			}

			return null;
		}
	}
}
