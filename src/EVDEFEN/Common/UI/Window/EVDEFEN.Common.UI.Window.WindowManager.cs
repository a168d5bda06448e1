/*
 * Keeps a stack of window mediators under one canvas, and shows, hides and reorders them so that
 * the top entry is the visible window. Start finds the windows among the holder's children, packs
 * them into the first sibling slots and opens the initial one. ShowWindow, RestartWindow,
 * CloseWindow and GoBack then change the stack through openWindow and hideWindow, which also keep
 * CurrentWindow in step. Update turns the back key or Escape into GoBack whenever more than one
 * window is stacked. Awake prepares the canvas audio source that each WindowMediator reads when it
 * wakes, and it can log pointer clicks on this object when clickTrace is on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Util;
using EVDEFEN.Common.Game;
using GALTARIO.Common.InputSystem;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace EVDEFEN.Common.UI.Window
{
    /// <summary>
    /// The required EventTrigger is what instrumentHooks fetches in Awake and appends its click
    /// entry to.
    /// </summary>
    [RequireComponent(typeof(EventTrigger))]
    public class WindowManager : UnitySingleton<WindowManager>
    {
        /// <summary>
        /// Whatever is assigned in the inspector is replaced in Awake by the Canvas on this same
        /// GameObject.
        /// </summary>
        public Canvas _Canvas;
        /// <summary>
        /// Filled in Awake by setupCanvasComponents. WindowMediator.Awake reads it through the
        /// singleton and binds it to every button, so it has to be set before the mediators wake.
        /// </summary>
        public AudioSource _AudioSource;

        /// <summary>
        /// Parent whose children are scanned for windows; Start falls back to this object's own
        /// transform when it is left empty.
        /// </summary>
        public Transform WindowHolder;
        /// <summary>
        /// Set in Start to the number of windows found. Those windows occupy sibling slots 0 to
        /// WindowCount - 1, so openWindow moves an opened window to slot WindowCount - 1.
        /// </summary>
        public int WindowCount;
        /// <summary>
        /// Opened through ShowWindow at the end of Start, and becomes the bottom entry of the
        /// stack.
        /// </summary>
        public GameObject InitialWindow;

        // Currently open window
        public WindowMediator CurrentWindow;

        // Sounds
        public AudioClip menuBeep;

        // Options
        public GameObject[] IgnoredObjects;
        /// <summary>
        /// Gates every log line written by the pointer and selection handlers below.
        /// </summary>
        public bool clickTrace;
        public EventTrigger eventTrigger; 

        // Internal state
        private Stack<WindowMediator> windowStack = new Stack<WindowMediator>();
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The canvas must be found before its audio source is set up, and the click hook relies on
        /// the EventTrigger that RequireComponent guarantees.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            _Canvas = GetComponent<Canvas>();
            // Runs here so that menuBeep from the inspector and the source's clip are synced
            // before any window binds its buttons.
            setupCanvasComponents(_Canvas);

            instrumentHooks(); 
        }

        protected override void Start()
        {
            base.Start();

            if (WindowHolder == null)
            {
                // Without a holder, the windows are looked for directly under the manager's own
                // object.
                WindowHolder = gameObject.transform;
            }

            // List of objects to ignore
            List<GameObject> IgnoredObjectsList = new List<GameObject>();

            // Add any specific objects
            if (IgnoredObjects.Length > 0)
            {
                // Only these exact child objects are skipped. Beyond them, any child that has no
                // children of its own is also skipped, and every other child is treated as a
                // window.
                IgnoredObjectsList.AddRange(IgnoredObjects);
            }

            // List of windows
            List<WindowMediator> windowList = new List<WindowMediator>();

            // Enumerate window holder children
            for (int i = 0; i < WindowHolder.childCount; i++)
            {
                // Child GameObject
                GameObject child = WindowHolder.GetChild(i).gameObject;

                // Skip ignored objects
                if (IgnoredObjectsList.Contains(child))
                    continue;

                // Skip objects without children
                if (child.transform.childCount == 0)
                    continue;

                // Get window mediator
                WindowMediator window = getWindowMediator(child);

                // Add to list
                windowList.Add(window);
            }

            // Window count (for wrapping)
            this.WindowCount = windowList.Count;

            // Move the windows to the front of the hierarchy
            for (int i = 0; i < WindowCount; i++)
            {
                // Each window in turn is moved to index 0, so the list order ends up reversed at
                // the front. For example, windows A, B, C become C, B, A at slots 0–2, with the
                // other children after them.
                windowList[i].gameObject.transform.SetAsFirstSibling();
            }

            // Show the initial window
            if (InitialWindow != null)
            {
                // The stack is empty at this point, so nothing is hidden, and the initial window
                // becomes the single stack entry.
                ShowWindow(InitialWindow);
            }
        }

        void Update()
        {
            // The virtual BACK button is checked first, so a frame that has both triggers calls
            // tryToGoBack only once.
            if (GALTARIOInput.GetButtonDown(VirtualKey.BACK))
            {
                logger.Log("-> VirtualKey.BACK");
                tryToGoBack();
            }
            else if (Input.GetKeyDown(KeyCode.Escape))
            {
                logger.Log("-> KeyCode.Escape");
                tryToGoBack();
            }
        }

        /// <summary>
        /// Going back needs at least two stacked windows, so Back or Escape never closes the last
        /// remaining window.
        /// </summary>
        void tryToGoBack()
        {
            // Try to go back
            if (windowStack.Count > 1)
            {
                GoBack();
            }
        }

        /// <summary>
        /// getWindowMediator adds a WindowMediator to the object if it has none, so any GameObject
        /// can be passed.
        /// </summary>
        public void ShowWindow(GameObject window)
        {
            ShowWindow(getWindowMediator(window));
        }

        public void ShowWindow(WindowMediator window)
        {
            // The previous top stays on the stack, hidden, so GoBack can reopen it. For example,
            // the stack [Main] becomes [Main, Options] with Main hidden; GoBack then pops Options
            // and shows Main again. A modal new window leaves the old one visible underneath.
            if (window == null)
                return;

            // Fetch the topmost window on the stack
            WindowMediator oldWindow = topMostWindow();

            // If the old window is valid
            if (oldWindow != null)
            {
                // New window can also be modal
                if (window != oldWindow && !window.IsModal)
                {
                    // Close the old window
                    hideWindow(topMostWindow());
                }
            }

            // Open the new window (will also push it on to the stack if it isn't already)
            openWindow(window);
        }

        public void RestartWindow(GameObject window)
        {
            // Goes through getWindowMediator, which adds a mediator when the object has none.
            RestartWindow(getWindowMediator(window));
        }

        public void RestartWindow(WindowMediator window)
        {
            // Passing null to CloseWindow never matches a popped window, so every stacked window
            // is popped and hidden. The new window then becomes the only stack entry.
            if (window == null)
                return;

            // Close all windows on the stack
            CloseWindow((WindowMediator)null);

            // Open the new window
            openWindow(window);
        }

        public void CloseWindow(GameObject window)
        {
            // Pops and hides windows from the top down to and including the requested one. A
            // window that is not on the stack empties the whole stack, which RestartWindow relies
            // on when it passes null.
            CloseWindow(getWindowMediator(window));
        }

        // Close a window and remove it from the stack and navigate back
        public void CloseWindow(WindowMediator window)
        {
            // Pop window off stack until we get to the specific one requested
            while (windowStack.Count > 0)
            {
                // Pop the top-most window off the stack
                WindowMediator oldWindow = popWindow();

                // The window is closed
                hideWindow(oldWindow);

                // Break early if we closed and popped off the correct window
                if (oldWindow == window)
                    break;
            }
        }

        // Show the next window on the stack, without closing the topmost window
        public void GoBack()
        {
            // Pop the top-most window off the stack
            WindowMediator oldWindow = popWindow();

            // Fetch the top-most window
            WindowMediator topWindow = topMostWindow();

            // The old window is closed
            if (oldWindow != null)
                hideWindow(oldWindow);

            // The top window is open
            if (topWindow != null)
                openWindow(topWindow);
        }

        void openWindow(GameObject window)
        {
            openWindow(getWindowMediator(window));
        }

        /// <summary>
        /// Pushes only when the window is not already on top, so reopening the top adds no
        /// duplicate. A window deeper in the stack is pushed again: [A, B] becomes [A, B, A]. A
        /// closed window is moved to slot WindowCount - 1, after the other windows that Start
        /// packed at the front, so it draws above them.
        /// </summary>
        void openWindow(WindowMediator window)
        {
            // Add it to the stack if its not the top element of the stack
            if (windowStack.Count == 0 || topMostWindow() != window)
                pushWindow(window);

            // Show the window
            if (!window.IsOpen)
            {
                // Move us to the end of the hierarchy as SetAsLastSibling() doesn't work
                if (window.gameObject.transform.GetSiblingIndex() != WindowHolder.childCount - 1)
                    window.gameObject.transform.SetSiblingIndex(WindowCount - 1);
                
                // Activates the object and zeroes its RectTransform offsets so it fills its
                // anchors.
                window.Show();
            }

            // We may have raised another window on top of a modal one
            // So finalize both views
            if (CurrentWindow != window)
            {
                // CurrentWindow always points at the window opened most recently, even if that
                // window is modal over another.
                CurrentWindow = window;
            }
        }

        void hideWindow(GameObject window)
        {
            hideWindow(getWindowMediator(window));
        }

        /// <summary>
        /// CurrentWindow is cleared only when it is this window, so hiding a window further down
        /// leaves the current one unchanged.
        /// </summary>
        void hideWindow(WindowMediator window)
        {
            if (window.IsOpen)
            {
                window.Hide();
            }

            // We may have raised another window on top of a modal one
            // So finalize both views
            if (CurrentWindow == window)
            {
                CurrentWindow = null;
            }
        }

        // Peek the topmost window off the stack
        WindowMediator topMostWindow()
        {
            // Peek the top-most window off the stack
            if (windowStack.Count > 0)
                return windowStack.Peek();

            // An empty stack yields null, and callers such as ShowWindow and GoBack check for it.
            return null;
        }

        // Add a window on the top of the stack
        void pushWindow(WindowMediator window)
        {
            // Repeats openWindow's test, so the same window is never pushed twice in a row.
            if (windowStack.Count == 0 || windowStack.Peek() != window)
            {
                windowStack.Push(window);
            }
            else
            {
            }
        }

        /// <summary>
        /// Returns null on an empty stack instead of throwing as Stack.Pop would.
        /// </summary>
        WindowMediator popWindow()
        {
            // Pop the top-most window off the stack
            if (windowStack.Count > 0)
            {
                WindowMediator window = windowStack.Pop();
                return window;
            }
            return null;
        }

        /// <summary>
        /// When the object is active, AddComponent runs the new mediator's Awake at once, which
        /// binds its buttons and hides the object.
        /// </summary>
        WindowMediator getWindowMediator(GameObject gameObject)
        {
            WindowMediator mediator = gameObject.GetComponent<WindowMediator>();
            if (mediator == null)
            {
                mediator = gameObject.AddComponent<WindowMediator>();
            }
            return mediator;
        }

        /// <summary>
        /// Appends a PointerClick entry to this object's EventTrigger; each call adds one more
        /// entry.
        /// </summary>
        void instrumentHooks()
        {
            eventTrigger = gameObject.GetComponent<EventTrigger>();
            AddEventTrigger(new UnityAction<BaseEventData>(OnPointerClick), EventTriggerType.PointerClick);
        }

        /// <summary>
        /// The event data is cast to PointerEventData for the detailed trace.
        /// </summary>
        void OnPointerClick(BaseEventData data)
        {
            if (clickTrace)
            {
                logger.Log("OnPointerClick '{0}' at {1:0.0}", data.GetType(), Time.realtimeSinceStartup);
                trace(data as PointerEventData);
            }
        }

        void OnSelect(BaseEventData data)
        {
            if (clickTrace)
            {
                logger.Log("OnSelect {0}", data.GetType());
            }
        }

        void OnUpdateSelected(BaseEventData data)
        {
            if (clickTrace)
            {
                logger.Log("OnUpdateSelected {0}", data.GetType());
            }
        }

        void OnDeselect(BaseEventData data)
        {
            if (clickTrace)
            {
                logger.Log("OnDeselect {0}", data.GetType());
            }
        }

        /// <summary>
        /// Logs the pointer id, click time, count, delta and press position, then the raw pressed
        /// object. The press, drag and enter targets are logged only when they are set and differ
        /// from the raw press, so the same object is not logged twice.
        /// </summary>
        void trace(PointerEventData data)
        {
            logger.Log("CLICK id={0} time={1:0.0} count={2} delta=({3},{4}) pos=({5},{6})", data.pointerId, data.clickTime, data.clickCount, data.delta.x, data.delta.y, data.pressPosition.x, data.pressPosition.y);
            trace("raw", data.rawPointerPress);
            if (data.pointerPress != null && data.rawPointerPress != data.pointerPress)
            {
                trace("press", data.pointerPress);
            }
            if (data.pointerDrag != null && data.rawPointerPress != data.pointerDrag)
            {
                trace("drag", data.pointerDrag);
            }
            if (data.pointerEnter != null && data.rawPointerPress != data.pointerEnter)
            {
                trace("enter", data.pointerEnter);
            }
        }

        /// <summary>
        /// Writes a line only if the object has a Text or an Image, and two lines if it has both.
        /// Each line starts with the tag padded to five characters, activeSelf, activeInHierarchy,
        /// the sibling index and the hierarchy path.
        /// </summary>
        void trace(string tag, GameObject obj)
        {
            if (obj != null)
            {
                string key = string.Format("{0,-5} aS={1,-5} aH={2,-5} Si={3} {4}", tag, obj.activeSelf, obj.activeInHierarchy, obj.transform.GetSiblingIndex(), UnityBehaviour.GetHierarchy(obj));
                Text text = obj.GetComponent<Text>();
                if (text != null)
                {
                    logger.Log("{0} text='{1}'", key, text.text);
                }
                Image image = obj.GetComponent<Image>();
                if (image != null)
                {
                    logger.Log("{0} image='{1}' sprite='{2}'", key, image.name, image.sprite == null ? string.Empty : image.sprite.name);
                }
            }
        }

        /// <summary>
        /// Wraps the action in a new TriggerEvent and appends it as a fresh Entry, so earlier
        /// entries for the same event type stay in place.
        /// </summary>
        void AddEventTrigger(UnityAction<BaseEventData> action, EventTriggerType triggerType)
        {
            EventTrigger.TriggerEvent triggerEvent = new EventTrigger.TriggerEvent();
            triggerEvent.AddListener((eventData) => { action(eventData); });

            EventTrigger.Entry entry = new EventTrigger.Entry()
            {
                callback = triggerEvent,
                eventID = triggerType
            };

            eventTrigger.delegates.Add(entry);
        }

        /// <summary>
        /// Reuses the canvas's AudioSource or adds one. The clip and menuBeep are then synced in
        /// one direction only: an empty menuBeep takes the clip, an empty clip takes menuBeep, and
        /// when both are set neither changes. Button clicks play the source's clip.
        /// </summary>
        void setupCanvasComponents(Canvas canvas)
        {
            // Add AudioSource to the Canvas
            _AudioSource = canvas.GetComponent<AudioSource>();
            if (_AudioSource == null)
            {
                _AudioSource = canvas.gameObject.AddComponent<AudioSource>();
            }

            if (menuBeep == null)
            {
                if (_AudioSource.clip != null)
                    menuBeep = _AudioSource.clip;
            }
            else
            {
                if (_AudioSource.clip == null)
                    _AudioSource.clip = menuBeep;
            }
        }
    }
}
