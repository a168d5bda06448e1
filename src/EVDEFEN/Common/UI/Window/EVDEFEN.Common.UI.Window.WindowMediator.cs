/*
 * Controls the visibility of one window object and wires its buttons to click sounds and selection
 * logging. Awake binds every button found under the window's canvas-rendered direct children to
 * the WindowManager's audio source and then hides the window. WindowManager then shows and hides
 * it through Show and Hide and reads IsOpen and IsModal to decide what to hide. Show activates the
 * object and stretches its RectTransform to its anchors; Hide simply deactivates it.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GALTARIO.Util;
using EVDEFEN.Common.Game;

namespace EVDEFEN.Common.UI.Window
{
    public class WindowMediator : MediatorBase
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Uses activeInHierarchy, so a window under an inactive parent reads as closed even when
        /// its own activeSelf is true.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return gameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// False here. An override that returns true makes WindowManager.ShowWindow leave the
        /// window below visible.
        /// </summary>
        public virtual bool IsModal
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The buttons are bound before Hide, while the window is still active; this matters
        /// because GetComponentsInChildren skips inactive objects by default. Every window
        /// therefore starts hidden until the manager opens it.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            setupWindowControls(gameObject, UnitySingleton<WindowManager>.Instance._AudioSource);

            Hide();
        }

        protected override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// Virtual, so subclasses can add their own behaviour around the canvas activation.
        /// </summary>
        public virtual void Show()
        {
            showOnCanvas();
        }

        public virtual void Hide()
        {
            hideOnCanvas();
        }

        /// <summary>
        /// SetActive is called only when the object is not already active itself.
        /// </summary>
        void showOnCanvas()
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            // Zeroing both offsets puts the edges exactly on the anchors, so a window with
            // stretched anchors fills its parent.
            RectTransform rt = GetComponent<RectTransform>();
            rt.offsetMax = Vector2.zero;
            rt.offsetMin = Vector2.zero;
        }

        void hideOnCanvas()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Only direct children that carry a CanvasRenderer are inspected, but then all active
        /// components in their whole subtree are checked.
        /// </summary>
        static void setupWindowControls(GameObject window, AudioSource audioSource)
        {
            for (int i = 0; i < window.transform.childCount; i++)
            {
                // Get the window's child node
                GameObject child = window.transform.GetChild(i).gameObject;

                // Controls are marked by their canvas renderer node
                CanvasRenderer renderer = child.GetComponent<CanvasRenderer>();
                if (renderer != null)
                {
                    // Get all the Components
                    Component[] components = child.GetComponentsInChildren<Component>();

                    // Reflection types
                    Type buttonType = typeof(Button);
                    Type textType = typeof(Text);

                    // Enumerate Unity components on the GameObject
                    for (int j = 0; j < components.Length; j++)
                    {
                        Type componentType = components[j].GetType();

                        // Button Component
                        if (buttonType.IsAssignableFrom(componentType))
                        {
                            // Components whose type passes the IsAssignableFrom test against
                            // Button are passed on as a Button.
                            FixButtonAudio(components[j] as Button, audioSource);
                        }

                        // Text Component
                        else if (componentType.IsAssignableFrom(textType))
                        {
                        }
                    }
                }
            }
        }

        static private void fixButton(Button button)
        {
            if (button != null)
            {
                FixButtonStyle(button);
                TrackButtonSelection(button);
            }
        }

        static private void fixText(Text text)
        {
            if (text != null)
            {
                ContentSizeFitter fitter = text.GetComponent<ContentSizeFitter>();
                if (fitter == null)
                {
                    fitter = text.gameObject.AddComponent<ContentSizeFitter>();
                    fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
                    fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
                }
            }
        }

        /// <summary>
        /// The audio source is captured when the listener is added. Each click logs the button's
        /// hierarchy and plays the clip only if nothing is playing, so rapid clicks do not restart
        /// the sound.
        /// </summary>
        static void FixButtonAudio(Button button, AudioSource audioSource)
        {
            button.onClick.AddListener(delegate
            {
                logger.LogWarning("Button click '{0}'", UnityBehaviour.GetHierarchy(button));
                if (audioSource != null && audioSource.clip != null && !audioSource.isPlaying)
                {
                    audioSource.Play();
                }
            });
        }

        /// <summary>
        /// ColorBlock is a struct, so it is copied, changed and assigned back; changing
        /// button.colors in place would alter only a temporary copy.
        /// </summary>
        static void FixButtonStyle(Button button)
        {
            // Set the Button color
            ColorBlock colorBlock = button.colors;
            colorBlock.highlightedColor = Color.yellow;
            button.colors = colorBlock;
        }

        /// <summary>
        /// Adds four entries to the button's EventTrigger, one for each of click, select,
        /// update-selected and deselect, and all of them log through logCallback.
        /// </summary>
        static void TrackButtonSelection(Button button)
        {
            GameObject gameObject = button.gameObject;
            AddEventTrigger(gameObject, new UnityAction<BaseEventData>(OnPointerClick), EventTriggerType.PointerClick);
            AddEventTrigger(gameObject, new UnityAction<BaseEventData>(OnSelect), EventTriggerType.Select);
            AddEventTrigger(gameObject, new UnityAction<BaseEventData>(OnUpdateSelected), EventTriggerType.UpdateSelected);
            AddEventTrigger(gameObject, new UnityAction<BaseEventData>(OnDeselect), EventTriggerType.Deselect);
        }

        static void OnPointerClick(BaseEventData data)
        {
            logCallback("OnPointerClick", data);
        }

        static void OnSelect(BaseEventData data)
        {
            logCallback("OnSelect", data);
        }

        static void OnUpdateSelected(BaseEventData data)
        {
            logCallback("OnUpdateSelected", data);
        }

        static void OnDeselect(BaseEventData data)
        {
            logCallback("OnDeselect", data);
        }

        static void logCallback(string callbackName, BaseEventData data)
        {
            // Logs the event name, the hierarchy of the selected object and the type name of the
            // active input module.
            logger.Log("{0} '{1}' {2}", callbackName, UnityBehaviour.GetHierarchy(data.selectedObject), data.currentInputModule.GetType().Name);
        }

        /// <summary>
        /// Reuses the object's EventTrigger or adds one, and creates its delegates list if the new
        /// component has none, before appending the entry.
        /// </summary>
        static void AddEventTrigger(GameObject parent, UnityAction<BaseEventData> action, EventTriggerType triggerType)
        {
            EventTrigger.TriggerEvent triggerEvent = new EventTrigger.TriggerEvent();
            triggerEvent.AddListener((eventData) => { action(eventData); });

            EventTrigger.Entry entry = new EventTrigger.Entry()
            {
                callback = triggerEvent,
                eventID = triggerType
            };

            EventTrigger trigger = parent.GetComponent<EventTrigger>();
            if (trigger == null)
            {
                trigger = parent.AddComponent<EventTrigger>();
                if (trigger.delegates == null)
                {
                    trigger.delegates = new System.Collections.Generic.List<EventTrigger.Entry>();
                }
            }
            trigger.delegates.Add(entry);
        }
    }
}
