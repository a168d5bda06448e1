/*
 * Turns raw Unity touches into state on child ITouchElement controls and answers axis and button
 * queries by element tag. Each frame, Update binds a new finger to the elements that an
 * EventSystem raycast hits on the chosen layers. It forwards the finger's later phases to those
 * elements and releases them when the finger ends or disappears. Released elements are queued in
 * _oldElements and get PostProcess at the start of the next frame, so their final state stays
 * readable for one frame. Nothing is processed while IsPaused is true, which is the state Awake
 * leaves it in.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GALTARIO.Common.InputSystem
{
    public class TouchJoystickViewController : MonoBehaviour
    {
        public bool IsPaused
        {
            get;
            set;
        }

        public bool AnyKey
        {
            get;
            private set;
        }

        public LayerMask TouchInputMask;

        private int _layerMask;

        private ITouchElement[] _allTouchElements;

        /// <summary>
        /// Lookups for the query methods, keyed by each element's tag; two axes or two buttons that
        /// share a tag make Awake throw from Dictionary.Add.
        /// </summary>
        private Dictionary<string, TouchAxes> _touchAxis;
        private Dictionary<string, TouchButton> _touchButtons;
        /// <summary>
        /// Maps a finger id to the elements it is bound to; the entry lasts from the frame the
        /// finger first hits elements until it ends, is canceled or vanishes.
        /// </summary>
        private Dictionary<int, List<ITouchElement>> _trackedFingers;
        /// <summary>
        /// Holds elements released during the current frame; they are post-processed and cleared at
        /// the start of the next Update.
        /// </summary>
        private List<ITouchElement> _oldElements;
        private List<UnityEngine.EventSystems.RaycastResult> _tempResult;
        private UnityEngine.EventSystems.PointerEventData _cachedPointerData;

        void Awake()
        {
            // On the listed desktop players and editors the whole touch UI is deactivated and the
            // collections stay null; other platforms continue with the setup.
            if ( Application.platform == RuntimePlatform.WindowsPlayer ||
                Application.platform == RuntimePlatform.OSXPlayer ||
                Application.platform == RuntimePlatform.LinuxPlayer ||
                Application.platform == RuntimePlatform.WindowsEditor ||
                Application.platform == RuntimePlatform.OSXEditor )
            {
                gameObject.SetActive(false);
                return;
            }

            _touchAxis = new Dictionary<string, TouchAxes>();
            _touchButtons = new Dictionary<string, TouchButton>();
            _trackedFingers = new Dictionary<int, List<ITouchElement>>();
            _oldElements = new List<ITouchElement>();
            _tempResult = new List<UnityEngine.EventSystems.RaycastResult>();

            IsPaused = true;
            AnyKey = false;

            // Includes inactive children; each one is activated so it can receive raycasts, then
            // registered by tag as an axis or a button. Elements of neither type stay only in
            // _allTouchElements.
            _allTouchElements = transform.GetComponentsInChildren<ITouchElement>(true);
            for (int i = 0; i < _allTouchElements.Length; i++)
            {
                if (_allTouchElements[i].gameObject.activeSelf == false)
                    _allTouchElements[i].gameObject.SetActive(true);

                if (_allTouchElements[i] is TouchAxes)
                    _touchAxis.Add(_allTouchElements[i].tag, (TouchAxes)_allTouchElements[i]);
                else if (_allTouchElements[i] is TouchButton)
                    _touchButtons.Add(_allTouchElements[i].tag, (TouchButton)_allTouchElements[i]);
            }
        }

        void Start()
        {
            // Created once and reused for every raycast; only its position changes per touch.
            _cachedPointerData = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        }
        void Update()
        {
            // Runs before the pause check, so elements released in the last unpaused frame still
            // get PostProcess after pausing.
            if (_oldElements.Count != 0)
            {
                for (int i = 0; i < _oldElements.Count; i++)
                {
                    _oldElements[i].PostProcess();
                }
            }
            _oldElements.Clear();

            // While paused, AnyKey keeps the value from the last processed frame.
            if (IsPaused == true)
                return;

            Touch[] touches = Input.touches;
            // Runs first so that a finger which vanished, or whose id returns in the Began phase,
            // is released and removed before the loop; a Began touch with a reused id then takes
            // the new-touch path below.
            ReleaseLostFingers(touches);
            for (int i = 0; i < touches.Length; i++)
            {
                int fingerId = touches[i].fingerId;

                if (_trackedFingers.ContainsKey(fingerId) == true)
                {
                    List<ITouchElement> bounded = _trackedFingers[fingerId];
                    for (int j = 0; j < bounded.Count; j++)
                    {
                        bounded[j].ProcessTouchEvent(touches[i]);
                    }

                    if (touches[i].phase == TouchPhase.Ended || touches[i].phase == TouchPhase.Canceled)
                    {
                        _trackedFingers.Remove(fingerId);
                        _oldElements.AddRange(bounded);
                    }
                }
                else
                {
                    _cachedPointerData.position = touches[i].position;
                    _tempResult.Clear();
                    UnityEngine.EventSystems.EventSystem.current.RaycastAll(_cachedPointerData, _tempResult);

                    // Reused for each hit because LayerMask.GetMask takes an array of layer names.
                    string[] s = new string[1];
                    List<ITouchElement> newlyBounded = new List<ITouchElement>();

                    for (int j = 0; j < _tempResult.Count; j++)
                    {
                        s[0] = LayerMask.LayerToName(_tempResult[j].gameObject.layer);
                        // A hit counts when its layer is any of the layers in TouchInputMask.
                        if ((LayerMask.GetMask(s) & TouchInputMask.value) != 0)
                        {
                            ITouchElement element = _tempResult[j].gameObject.GetComponent<ITouchElement>();
                            // Elements already held by another finger are skipped, so a second
                            // finger cannot take over a control that is in use.
                            if (element != null && element.IsBeingTouched == false)
                            {
                                element.ListenToTouch(touches[i]);
                                element.ProcessTouchEvent(touches[i]);
                                newlyBounded.Add(element);
                            }
                        }
                    }

                    if (newlyBounded.Count > 0)
                    {
                        // A touch that begins and ends in the same frame is never tracked; its
                        // elements go straight to post-processing.
                        if (touches[i].phase == TouchPhase.Ended || touches[i].phase == TouchPhase.Canceled)
                            _oldElements.AddRange(newlyBounded);
                        else
                            _trackedFingers.Add(fingerId, newlyBounded);
                    }
                }

            }

            // True exactly while at least one finger is bound to an element; touches that miss
            // every element do not count.
            if (_trackedFingers.Count > 0)
                AnyKey = true;
            else
                AnyKey = false;
        }

        /// <summary>
        /// Collects, in a list created only when needed, each tracked finger id that is absent from
        /// this frame's touches or present only in the Began phase. It then releases those fingers'
        /// elements with an empty Touch and queues them for post-processing. Removal happens after
        /// the foreach because the dictionary cannot change while it is being enumerated.
        /// </summary>
        private void ReleaseLostFingers(Touch[] touches)
        {
            List<int> lost = null;
            foreach (KeyValuePair<int, List<ITouchElement>> pair in _trackedFingers)
            {
                bool stillDown = false;
                for (int i = 0; i < touches.Length; i++)
                {
                    if (touches[i].fingerId == pair.Key && touches[i].phase != TouchPhase.Began)
                    {
                        stillDown = true;
                        break;
                    }
                }
                if (stillDown == false)
                {
                    if (lost == null)
                        lost = new List<int>();
                    lost.Add(pair.Key);
                }
            }

            if (lost == null)
                return;

            for (int i = 0; i < lost.Count; i++)
            {
                List<ITouchElement> bounded = _trackedFingers[lost[i]];
                for (int j = 0; j < bounded.Count; j++)
                {
                    bounded[j].ReleaseTouch(new Touch());
                }
                _trackedFingers.Remove(lost[i]);
                _oldElements.AddRange(bounded);
            }
        }

        /// <summary>
        /// Returns 0 while paused, for an unknown name or for NONE; HORIZONTAL reads the element's
        /// X value and any other orientation reads its Y value.
        /// </summary>
        public float GetAxis(string axisName, AxisOrientation orientation)
        {
            if (IsPaused == true || _touchAxis.ContainsKey(axisName) == false || orientation == AxisOrientation.NONE)
                return 0;

            if (orientation == AxisOrientation.HORIZONTAL)
            {
                return _touchAxis[axisName].GetX();
            }
            else
            {
                return _touchAxis[axisName].GetY();
            }
        }

        /// <summary>
        /// All three button queries follow the same rule: false while paused or when no button has
        /// the given tag, otherwise the element's own state.
        /// </summary>
        public bool GetButton(string buttonName)
        {
            if (IsPaused == true || _touchButtons.ContainsKey(buttonName) == false)
                return false;

            return _touchButtons[buttonName].GetButton();
        }

        public bool GetButtonUp(string buttonName)
        {
            if (IsPaused == true || _touchButtons.ContainsKey(buttonName) == false)
                return false;

            return _touchButtons[buttonName].GetButtonUp();
        }

        public bool GetButtonDown(string buttonName)
        {
            if (IsPaused == true || _touchButtons.ContainsKey(buttonName) == false)
                return false;

            return _touchButtons[buttonName].GetButtonDown();
        }
    }
}
