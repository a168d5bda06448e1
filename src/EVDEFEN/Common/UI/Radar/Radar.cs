/*
 * Relays registrations from RadarTrackable components to every Minimap and Detector under the
 * Radar-tagged object. The static instance is looked up by tag only in Track, so Untrack calls
 * made before any Track are dropped. Init caches the child components once per instance.
 */
using UnityEngine;

namespace EVDEFEN.Common.UI.Radar
{
	public class Radar : MonoBehaviour 
	{

		/// <summary>
		/// Set only by Track and cleared in OnDestroy; Awake does not assign it.
		/// </summary>
		private static Radar _instance;	
	    private Minimap[] _minimaps;
	    private Detector[] _detectors;

        void Awake()
	    {
	        Init();
	    }

	    public static void Track(RadarTrackable obj)
	    {
	        if (_instance == null)
	        {
				// FindWithTag returns only active objects.
				if (GameObject.FindWithTag("Radar"))
	            	_instance = GameObject.FindWithTag("Radar").GetComponent<Radar>();
	        }

            if (_instance == null)
            {
				Debug.Log("Radar not found, disable me: Radar");
                return;
            }
	        // Init does nothing once both arrays are set.
	        _instance.Init();

	        for (int i = 0; i < _instance._minimaps.Length; i++)
	        {
	            _instance._minimaps[i].TrackObject(obj);
	        }

	        for (int i = 0; i < _instance._detectors.Length; i++)
	        {
	            _instance._detectors[i].TrackObject(obj);
	        }
	    }

	    public static void Untrack(RadarTrackable obj)
	    {
	        if (_instance == null)
	        {
	            return;
	        }

	        for (int i = 0; i < _instance._minimaps.Length; i++)
	        {
	            _instance._minimaps[i].UntrackObject(obj);
	        }

	        for (int i = 0; i < _instance._detectors.Length; i++)
	        {
	            _instance._detectors[i].UntrackObject(obj);
	        }
	    }

	    void Init()
	    {
	        if (_minimaps == null)
	        {
	            // Without includeInactive, inactive children are skipped, and the cached arrays
	            // are never refreshed.
	            _minimaps = GetComponentsInChildren<Minimap>();
	        }

	        if (_detectors == null)
	        {
	            _detectors = GetComponentsInChildren<Detector>();
	        }
	    }

        void OnDestroy(){
            // Clearing the static lets the next Track find a replacement by tag.
            _instance = null;
        }
	}
}
