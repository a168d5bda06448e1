/*
 * Drives an on-screen marker for the tracked entry nearest to the reference point. Each frame it
 * picks the closest entry that is visible to the detector. When that entry is in view it places a
 * name and distance label over it; otherwise it turns an arrow around a circle toward it. Radar
 * supplies entries through TrackObject and UntrackObject: a PLAYER entry becomes the reference
 * point and QUEST_ITEM entries fill the list. Awake must run before Update, because it resolves
 * the camera and creates both markers as hidden children of this RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace EVDEFEN.Common.UI.Radar
{
	public class Detector : MonoBehaviour 
	{
	    public Camera MainCamera;
	    public GameObject IndicatorPrefab;
	    public GameObject ArrowIndicatorPrefab;
	    /// <summary>
	    /// Length of the arrow's anchoredPosition offset: the arrow sits on a circle of this
	    /// radius, in UI units.
	    /// </summary>
	    public float ArrowIndicatorRadius = 200;
		/// <summary>
		/// Controls only the off-screen arrow; the on-screen label is shown regardless.
		/// </summary>
		public bool ShowIndicator;
	    private Vector3 _screenCenter = new Vector3(0.5f, 0.5f, 0.0f);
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

	    void Awake (){
	        // With several cameras, the object tagged MainCamera is looked up. If there is no
	        // tagged object, the exception is swallowed so the Player fallback below can run. With
	        // one camera or none, Camera.main is used.
	        if (MainCamera == null){
                if (Camera.allCamerasCount > 1)
                {
                    try
                    {
                        MainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
                    }
                    catch (System.Exception) { }
                } else {
                    MainCamera = Camera.main;
                }
            }

            if(MainCamera == null)
            {
                // The last resort is the first Camera on the Player-tagged object or its children.
                // Update needs a non-null camera once it finds a target.
                MainCamera = getPlayerCamera();
            }
	        
	        _tracked = new List<RadarTrackable>();
	        _rect = GetComponent<RectTransform>();

	        _indicatorUI = (Instantiate(IndicatorPrefab) as GameObject).GetComponent<RectTransform>();
	        // The indicator prefab needs children named Name and Distance that carry Text
	        // components.
	        _targetName = _indicatorUI.transform.FindChild("Name").GetComponent<Text>();
	        _targetDistance = _indicatorUI.transform.FindChild("Distance").GetComponent<Text>();
	        // Passing false for worldPositionStays keeps the prefab's own local layout under this
	        // rect.
	        _indicatorUI.transform.SetParent(transform, false);
	        _indicatorUI.gameObject.SetActive(false);

	        _arrowUI = (Instantiate(ArrowIndicatorPrefab) as GameObject).GetComponent<RectTransform>();
	        _arrowUI.transform.SetParent(transform, false);
	        _arrowUI.gameObject.SetActive(false);

	    }


	    void Update (){

	        // Both markers are hidden when nothing is tracked or there is no reference point,
	        // which includes a destroyed one, since Unity objects compare equal to null once
	        // destroyed.
	        if (_referencePoint == null || _tracked.Count == 0)
	        {
	            if (_indicatorUI.gameObject.activeSelf)
	            {
	                _indicatorUI.gameObject.SetActive(false);
	            }
	            _arrowUI.gameObject.SetActive(false);
	            return;
	        }

	        centerPos = _referencePoint.transform.position;
	        
	        
	        // Linear scan by full 3D distance that skips entries hidden from the detector. The
	        // strict comparison means a tie keeps the earlier entry.
	        float closest = float.MaxValue;
	        RadarTrackable target = null;
	        for (int i = 0; i < _tracked.Count; i++)
	        { 
	            if (!_tracked[i].ShowInDetector)
	            {
	                continue;
	            }

	            objPos = _tracked[i].transform.position;
	            diffPos = objPos - centerPos;

	            float diffDist = diffPos.magnitude;
	            if (diffDist < closest)
	            {
	                closest = diffDist;
	                target = _tracked[i];
	            }
	           
	        }

	        // Every tracked entry is hidden from the detector.
	        if (target == null)
	        {
				_indicatorUI.gameObject.SetActive(false);
	            _arrowUI.gameObject.SetActive(false);
	            return;
	        }

	        // In viewport space, x and y run from 0 to 1 across the view, and z is negative behind
	        // the camera.
	        viewPos = MainCamera.WorldToViewportPoint(target.transform.position);

			if (IsOffScreen(viewPos))
	        {
	            _indicatorUI.gameObject.SetActive(false);

				if (ShowIndicator) {
					_arrowUI.gameObject.SetActive(true);

					// Behind the camera the projection comes out mirrored through the center, so
					// it is flipped back: (0.2, 0.7) becomes (0.8, 0.3).
					if (viewPos.z < 0)
	                {
	                    viewPos.x = 1.0f - viewPos.x;
	                    viewPos.y = 1.0f - viewPos.y;
	                }

	                Vector3 dir = (viewPos - _screenCenter).normalized;
	                

	                // The angle is measured from +x, and subtracting 90 aligns the arrow's up axis
	                // with dir. For example, dir (1, 0) gives angle 0, rotation -90, up (1, 0)
	                // and, with radius 200, position (200, 0).
	                float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
	                _arrowUI.rotation = Quaternion.Euler(0.0f, 0.0f, angle - 90.0f);
	                // up is read after the rotation has been set, so these two lines must stay in
	                // this order.
	                _arrowUI.anchoredPosition = _arrowUI.up * ArrowIndicatorRadius;
	                Debug.Log(viewPos);
				}
	            
	           
	            return;
	        }
	        else
	        {
	            _arrowUI.gameObject.SetActive(false);
	        }
	        // Uses the GameObject name when RadarName is empty.
	        _targetName.text = target.RadarName.Length > 0 ? target.RadarName : target.name;
	        // The distance is truncated, not rounded: 12.8 shows as 12m.
	        _targetDistance.text = (int)closest + "m";
	        viewPos = MainCamera.WorldToViewportPoint(target.transform.position);
	        // Maps viewport 0..1 to an offset from the rect's center: with width 800, x 0.75 gives
	        // 600 - 400 = 200.
	        viewPos.x = viewPos.x * _rect.rect.width - _rect.rect.width * 0.5f;
	        viewPos.y = viewPos.y * _rect.rect.height - _rect.rect.height * 0.5f;
	        _indicatorUI.anchoredPosition = viewPos;
	        _indicatorUI.gameObject.SetActive(true);

	    }

	    /// <summary>
	    /// Enemies, bosses and NONE entries are ignored here; each quest item is added at most
	    /// once.
	    /// </summary>
	    public void TrackObject(RadarTrackable obj)
	    {
	        if (obj.Type == RadarObject.PLAYER)
	        {
	            SetAsCenter(obj);
	        }
            else if (obj.Type == RadarObject.QUEST_ITEM && !_tracked.Contains(obj))
            {
                _tracked.Add(obj);
            }
	        
	    }

	    /// <summary>
	    /// Values of exactly 0 or 1 count as on screen; anything behind the camera is off screen
	    /// whatever its x and y.
	    /// </summary>
	    public bool IsOffScreen(Vector3 point)
	    {
	        if (point.z < 0)
	        {
	            return true;
	        }
	        if (point.x < 0 || point.x > 1)
	        {
	            return true;
	        }
	        if (point.y < 0 || point.y > 1)
	        {
	            return true;
	        }
	        return false;
	    }

	    /// <summary>
	    /// Clamps to within 20 pixels of each screen edge that is crossed. A point behind the
	    /// camera is negated for the range tests, but unclamped axes keep their original values.
	    /// </summary>
	    Vector2 ArrowInRect(Vector3 screenpos)
	    {

	        float x = screenpos.x;
	        float y = screenpos.y;

	        float ARROW_OFFSET = 20.0f;


	        if (screenpos.z < 0)
	        {
	            screenpos = -screenpos;
	        }

	        if (screenpos.x > Screen.width)
	        {
	            x = Screen.width - ARROW_OFFSET;
	        }
	        if (screenpos.x < 0)
	        {
	            x = ARROW_OFFSET;
	        }
	        if (screenpos.y > Screen.height)
	        {
	            y = Screen.height - ARROW_OFFSET;
	        }
	        if (screenpos.y < 0)
	        {
	            y = ARROW_OFFSET;
	        }

	        return new Vector3(x, y, 0);
	    }

	    
		public void UntrackObject(RadarTrackable obj)
	    {
	        // Removing an absent entry does nothing; the reference point is not cleared here.
	        _tracked.Remove(obj);
	    }

	    public void SetAsCenter(RadarTrackable obj)
	    {
	        _referencePoint = obj;
	    }

        private Camera getPlayerCamera()
        {
            GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
            if (playerObject)
            {
                return playerObject.GetComponentInChildren<Camera>();
            }  else
            {
                return null;
            }
        }
	}
}
