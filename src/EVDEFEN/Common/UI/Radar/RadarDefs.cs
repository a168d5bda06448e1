/*
 * Defines the kinds of radar entry and the component that keeps its object registered with Radar
 * while it is started and enabled.
 */
using UnityEngine;
using EVDEFEN.Common.UI.Radar;

namespace EVDEFEN.Common.UI.Radar
{
	public enum RadarObject
	{
	    NONE = 0,
	    PLAYER = 1,
	    ENEMY = 2,
	    BOSS = 3,
        QUEST_ITEM = 4,
	}

	public class RadarTrackable : MonoBehaviour 
	{
		
	    public RadarObject Type;
	    public Sprite CustomSprite;
	    public string RadarName;
	    public bool ShowInMinimap = true;
	    public bool ShowInDetector = true;

	    /// <summary>
	    /// Unity calls OnEnable before Start on first activation, so this flag leaves the first
	    /// registration to Start.
	    /// </summary>
	    private bool _isStarted;

	    /// <summary>
	    /// Destroying an enabled object runs OnDisable and then OnDestroy, so Untrack runs twice;
	    /// the second call finds nothing to remove.
	    /// </summary>
	    void OnDestroy()
	    {
	        Radar.Untrack(this);
	    }

	    void Start()
	    {
            Radar.Track(this);
	        _isStarted = true;
	    }

	    void OnEnable()
	    {
	        if (_isStarted)
	        {
                Radar.Track(this);
	        }
	    }

	    void OnDisable()
	    {
	        Radar.Untrack(this);
	    }

	    
	}
}
