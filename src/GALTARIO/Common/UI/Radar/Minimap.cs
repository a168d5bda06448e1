/*
 * Draws one Image per tracked object within SightRadius on a top-down map turned so the centre
 * object's heading points up. A PLAYER trackable becomes the centre and gets its own image; other
 * objects go into the list. Each Update tests the horizontal distance of each object from the
 * centre. Symbols are created when an object comes into range and destroyed when it leaves range,
 * is hidden, or is untracked.
 */
namespace GALTARIO.Common.UI.Radar {
	using UnityEngine;
	using System.Collections.Generic;
	using UnityEngine.UI;

	public class Minimap : MonoBehaviour {
		public float SightRadius = 500f;
		public float SpriteSize = 10f;
		public Sprite EnemySprite;
		public Sprite PlayerSprite;
		public Sprite BossSprite;
		public Sprite QuestItemSprite;
		
		private RadarTrackable _center;
		private List<RadarTrackable> _tracked;
		private Dictionary<RadarTrackable, Image> _visibleSymbols;
		private Rect _rect;
		private Vector3 centerPos;
		private Vector3 objPos;
		private Vector3 diffPos;
		private Vector2 flattenPos;
		private Vector2 scaledPos;
		private Quaternion centerRot;

		void Awake() {
			_tracked = new List<RadarTrackable>();
			_visibleSymbols = new Dictionary<RadarTrackable, Image>();
			// The rect size is read once here, so later resizing does not change the scale.
			_rect = this.GetComponent<RectTransform>().rect;
			flattenPos = new Vector2();
		}
		
		void Update() {
			if (_center == null) {
				return;
			}
			
			centerPos = _center.transform.position;
			// Rotating by minus the centre's yaw puts offsets in the centre's frame. At yaw 90 the
			// rotation is 270, and an object due east (+x) lands at +z, the top of the map.
			centerRot = Quaternion.Euler(0, 360f - _center.transform.localRotation.eulerAngles.y, 0);

			for (int i = 0; i < _tracked.Count; ++i) {
				objPos = _tracked[i].transform.position;
				diffPos = objPos - centerPos;

				flattenPos.x = diffPos.x;
				flattenPos.y = diffPos.z;
				// Height (y) is ignored; only the x/z offset decides whether a symbol is visible.
				if (flattenPos.magnitude <= SightRadius && _tracked[i].ShowInMinimap) {
					if (!_visibleSymbols.ContainsKey(_tracked[i])) {
						AddNewImage(_tracked[i]);
					}

					Vector3 tempPos = centerRot * diffPos;

					// SightRadius maps to half the rect. With width 200 and radius 500, an offset
					// of 250 becomes 50 units.
					scaledPos.x = tempPos.x * (0.5f * _rect.width / SightRadius);
					scaledPos.y = tempPos.z * (0.5f * _rect.height / SightRadius);

					Image img = _visibleSymbols[_tracked[i]];
					img.rectTransform.anchoredPosition = scaledPos;
				} else {
					if (_visibleSymbols.ContainsKey(_tracked[i])) {
						Destroy(_visibleSymbols[_tracked[i]].gameObject);
						_visibleSymbols.Remove(_tracked[i]);
					}
				}
			}
		}

		public void TrackObject(RadarTrackable obj) {
			// Objects already listed, and the current centre, are ignored.
			if (!_tracked.Contains(obj) && obj != _center) {
				if (obj.Type == RadarObjectType.PLAYER) {
					SetAsCenter(obj);
				} else {
					_tracked.Add(obj);
				}
			}
		}

		public void UntrackObject(RadarTrackable obj) {
			if (_visibleSymbols.ContainsKey(obj)) {
				Destroy(_visibleSymbols[obj].gameObject);
				_visibleSymbols.Remove(obj);
			}
			if (_tracked.Contains(obj)) {
				_tracked.Remove(obj);
			}
			if (obj == _center) {
				_center = null;
			}
		}

		public void SetAsCenter(RadarTrackable obj) {
			// Each call adds an image for obj; if obj already has one, Dictionary.Add throws.
			// Update never moves the centre's image, so it stays at its initial anchored position.
			_center = obj;
			AddNewImage(obj);
		}

		private void AddNewImage(RadarTrackable obj) {
			Image img = new GameObject("Pinpoint_" + obj.name).AddComponent<Image>();
			img.transform.SetParent(this.transform, false);
			img.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, SpriteSize);
			img.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, SpriteSize);
			_visibleSymbols.Add(obj, img);
			
			// CustomSprite wins over the type sprite; a type without a case leaves the sprite
			// unset.
			if (obj.CustomSprite != null) {
				img.sprite = obj.CustomSprite;
			} else {
				switch (obj.Type) {
					case RadarObjectType.PLAYER:
						img.sprite = PlayerSprite;
						break;
					case RadarObjectType.ENEMY:
						img.sprite = EnemySprite;
						break;
					case RadarObjectType.BOSS:
						img.sprite = BossSprite;
						break;
					case RadarObjectType.QUEST_ITEM:
						img.sprite = QuestItemSprite;
						break;
				}
			}
		}
	}
}
