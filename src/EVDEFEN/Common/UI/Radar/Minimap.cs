/*
 * Draws a top-down map around the center entry, turned so the center's heading stays fixed. Each
 * tracked entry within SightRadius on the XZ plane gets an Image child, placed by its offset from
 * the center. A symbol is created the first frame its entry is in range and visible. It is
 * destroyed when the entry leaves range, hides itself from the minimap or is untracked.
 * _visibleSymbols is the only record of these Images. Radar supplies entries through TrackObject
 * and UntrackObject, and a PLAYER entry becomes the center with its own symbol.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace EVDEFEN.Common.UI.Radar
{
	public class Minimap : MonoBehaviour 
	{
		
	    public Sprite EnemySprite;
	    public Sprite PlayerSprite;
	    public Sprite BossSprite;
	    public Sprite QuestItemSprite;
	    /// <summary>
	    /// Radius in world units that maps to half the map's width and height.
	    /// </summary>
	    public float SightRadius = 500.0f;
	    public float SpriteSize = 10.0f;

	    private RadarTrackable _center;
	    private List<RadarTrackable> _tracked;
	    private Dictionary<RadarTrackable, Image> _visibleSymbols;
	    /// <summary>
	    /// Captured once in Awake, so later resizes do not change the scaling.
	    /// </summary>
	    private Rect _rect;

	    private Vector3 centerPos;
	    private Vector3 objPos;
	    private Vector3 diffPos;
        private Vector2 flattenPos;
	    private Vector2 scaledPos;
	    private Quaternion centerRot;

	    void Awake (){
	        _tracked = new List<RadarTrackable>();
	        _visibleSymbols = new Dictionary<RadarTrackable, Image>();
	        _rect = GetComponent<RectTransform>().rect;
            flattenPos = new Vector2();
	    }

	    void Update ()
	    {
	        // Nothing is drawn until a PLAYER entry has been tracked.
	        if (_center == null)
	        {
	            return;
	        }
	       
	        
	        // Subtracting the yaw from 360 gives the inverse turn, so the center's forward
	        // direction always lands on the map's up axis.
	        centerPos = _center.transform.position;
	        // Yaw only, so the map turns with the player's heading.
	        centerRot = Quaternion.Euler(0, 360.0f - _center.transform.localRotation.eulerAngles.y, 0);

	        for (int i = 0; i < _tracked.Count; i++)
	        {
	            objPos = _tracked[i].transform.position;
	            diffPos = objPos - centerPos;
                // Height is dropped for the range test, so an entry far above or below still
                // shows.
                flattenPos.x = diffPos.x;
                flattenPos.y = diffPos.z;

	            if (flattenPos.magnitude <= SightRadius && _tracked[i].ShowInMinimap)
	            {
	                if (!_visibleSymbols.ContainsKey(_tracked[i]))
	                {
	                    AddNewImage(_tracked[i]);
	                }

	                // Scaling maps SightRadius to the rect's half size. For example, with width
	                // 200, radius 500 and a rotated x of 250, the symbol's x is 250 * 100 / 500 =
	                // 50.
	                Vector3 diffRotated = centerRot * diffPos;
                    scaledPos.x = diffRotated.x * (0.5f * _rect.width / SightRadius);
	                scaledPos.y = diffRotated.z * (0.5f * _rect.height / SightRadius);

	                Image img = _visibleSymbols[_tracked[i]];
	                img.rectTransform.anchoredPosition = scaledPos;
	            }
	            else
	            {
	                // The symbol is destroyed, not disabled, and is recreated if the entry comes
	                // back into range.
	                if (_visibleSymbols.ContainsKey(_tracked[i]))
	                {
	                    Destroy(_visibleSymbols[_tracked[i]].gameObject);
	                    _visibleSymbols.Remove(_tracked[i]);

	                }
	            }

	        }
	    }

	    /// <summary>
	    /// Duplicates are ignored. A PLAYER replaces the center, and every other type, NONE
	    /// included, is tracked.
	    /// </summary>
	    public void TrackObject(RadarTrackable obj)
	    {
            if (!_tracked.Contains(obj))
            {
                if (obj.Type == RadarObject.PLAYER)
                {
                    SetAsCenter(obj);
                }
                else
                {
                    _tracked.Add(obj);
                    
                }
            }
	    }

	    /// <summary>
	    /// An unknown entry is a no-op.
	    /// </summary>
	    public void UntrackObject(RadarTrackable obj)
	    {
	        if (_visibleSymbols.ContainsKey(obj))
	        {
	            Destroy(_visibleSymbols[obj].gameObject);
	            _visibleSymbols.Remove(obj);
	        }
	        _tracked.Remove(obj);

	    }

	    public void SetAsCenter(RadarTrackable obj)
	    {
	        // Update never moves the center's symbol; it positions only tracked entries.
	        _center = obj;
	        AddNewImage(obj);
	    }

		private void AddNewImage(RadarTrackable obj)
		{
	        // Dictionary.Add below throws if the entry already has a symbol.
	        Image img = new GameObject("Pinpoint_" + obj.name).AddComponent<Image>();
	        img.transform.SetParent(transform, false);
	        img.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, SpriteSize);
	        img.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, SpriteSize);

	        _visibleSymbols.Add(obj, img);

	        // A CustomSprite takes priority over the per-type sprite; NONE leaves the sprite
	        // unset.
	        if (obj.CustomSprite != null)
	        {
	            img.sprite = obj.CustomSprite;
	        }
	        else
	        {
	            switch (obj.Type)
	            {
	                case RadarObject.PLAYER:
	                    img.sprite = PlayerSprite;
	                    break;

	                case RadarObject.ENEMY:
	                    img.sprite = EnemySprite;
	                    break;
                        
                    case RadarObject.BOSS:
	                    img.sprite = BossSprite;
	                    break;
                    case RadarObject.QUEST_ITEM:
                        img.sprite = QuestItemSprite;
                        break;
                    default:
                    break;
	            }
	        }
		}

	}

}
