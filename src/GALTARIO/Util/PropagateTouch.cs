/*
 * Forwards UI pointer and drag events received by this object to other objects, as if those
 * objects had been hit themselves. Each handler checks its own Inspector flag, asks
 * FindAndSetTargets to fill PropagateTo, then calls BulkExecute to send the same event data to
 * every entry. Targets come either from the fixed Targets array or from an EventSystem raycast at
 * the pointer position. Raycast hits are kept only when their layer is in TouchInputMask and they
 * are not this object. The raycast result is cached by pointer position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GALTARIO.Util {

    public class PropagateTouch : MonoBehaviour, IPointerUpHandler, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerClickHandler, IPointerExitHandler, IPointerEnterHandler, IPointerDownHandler {
        [SerializeField]
        private bool PropagateToTargets = false;
        [SerializeField]
        private GameObject[] Targets;
        [SerializeField]
        private LayerMask TouchInputMask;
        /// <summary>
        /// Each of these flags turns on forwarding for one event type; when a flag is unset, that
        /// event stops here.
        /// </summary>
        [SerializeField]
        private bool PointerClick;
        [SerializeField]
        private bool PointerDown;
        [SerializeField]
        private bool PointerUp;
        [SerializeField]
        private bool PointerEnter;
        [SerializeField]
        private bool PointerExit;
        [SerializeField]
        private bool BeginDrag;
        [SerializeField]
        private bool Drag;
        [SerializeField]
        private bool EndDrag;

        private int _layerMaskValue;
        /// <summary>
        /// Objects the current event is forwarded to; it is shared by all handlers and rebuilt by
        /// FindAndSetTargets.
        /// </summary>
        private List<GameObject> PropagateTo = new List<GameObject>();
        private List<RaycastResult> tempResults = new List<RaycastResult>();
        /// <summary>
        /// One-element array reused to turn a single layer name into a mask without allocating for
        /// each hit.
        /// </summary>
        private string[] layerNames = new string[1];
        private Vector2 prevPos;

        void Awake () {
            // An off-screen start value, so the first event at an on-screen position runs the
            // raycast.
            prevPos = new Vector2(-999f, -999f);
            // Later tested against the mask of each hit object's layer; any layer in the mask
            // matches.
            _layerMaskValue = TouchInputMask.value;
        }

        #region IPointerClickHandler implementation
        public void OnPointerClick (PointerEventData eventData) {
            if (PointerClick) {
                if (FindAndSetTargets(eventData)) {
                    // Each target receives the same eventData object that this object received.
                    BulkExecute((target) => {
                        ExecuteEvents.Execute<IPointerClickHandler>(target, eventData, ExecuteEvents.pointerClickHandler);
                    });
                }
            }
        }
        #endregion

        #region IPointerExitHandler implementation
        public void OnPointerExit (PointerEventData eventData) {
            if (PointerExit) {
                if (FindAndSetTargets(eventData)) {
                    BulkExecute((target) => {
                        ExecuteEvents.Execute<IPointerExitHandler>(target, eventData, ExecuteEvents.pointerExitHandler);
                    });
                }
            }
        }
        #endregion

        #region IPointerEnterHandler implementation
        public void OnPointerEnter (PointerEventData eventData) {
            // This log runs for every enter event, even when PointerEnter is off.
            Debug.Log(this.name + " propagate OnPointerEnter");
            if (PointerEnter) {
                if (FindAndSetTargets(eventData)) {
                    BulkExecute((target) => {
                        Debug.Log(target.name + " received OnPointerEnter");
                        ExecuteEvents.Execute<IPointerEnterHandler>(target, eventData, ExecuteEvents.pointerEnterHandler);
                    });
                }
            }
        }
        #endregion

        #region IPointerUpHandler implementation
        public void OnPointerUp (PointerEventData eventData) {
            if (PointerUp) {
                if (FindAndSetTargets(eventData)) {
                    BulkExecute((target) => {
                        ExecuteEvents.Execute<IPointerUpHandler>(target, eventData, ExecuteEvents.pointerUpHandler);
                    });
                }
            }
        }
        #endregion

        #region IPointerDownHandler implementation
        public void OnPointerDown (PointerEventData eventData) {
            if (PointerDown) {
                if (FindAndSetTargets(eventData)) {
                    BulkExecute((target) => {
                        Debug.Log(target.name + " received PointerDown");
                        ExecuteEvents.Execute<IPointerDownHandler>(target, eventData, ExecuteEvents.pointerDownHandler);
                    });
                }
            }
        }
        #endregion

        #region IBeginDragHandler implementation
        public void OnBeginDrag (PointerEventData eventData) {
            if (BeginDrag) {
                if (FindAndSetTargets(eventData)) {
                    BulkExecute((target) => {
                        ExecuteEvents.Execute<IBeginDragHandler>(target, eventData, ExecuteEvents.beginDragHandler);
                    });
                }
            }
        }
        #endregion

        #region IDragHandler implementation
        public void OnDrag (PointerEventData eventData) {
            if (Drag) {
                if (FindAndSetTargets(eventData)) {
                    BulkExecute((target) => {
                        ExecuteEvents.Execute<IDragHandler>(target, eventData, ExecuteEvents.dragHandler);
                    });
                }
            }
        }
        #endregion

        #region IEndDragHandler implementation
        public void OnEndDrag (PointerEventData eventData) {
            if (EndDrag) {
                if (FindAndSetTargets(eventData)) {
                    BulkExecute((target) => {
                        ExecuteEvents.Execute<IEndDragHandler>(target, eventData, ExecuteEvents.endDragHandler);
                    });
                }
            }
        }
        #endregion

        /// <summary>
        /// Runs func once for each entry in PropagateTo, in list order.
        /// </summary>
        private void BulkExecute (System.Action<GameObject> func) {
            for (int i = 0; i < PropagateTo.Count; i++) {
                func(PropagateTo[i]);
            }
        }

        /// <summary>
        /// Fills PropagateTo and returns whether it holds any object; the handlers forward nothing
        /// when it returns false.
        /// </summary>
        private bool FindAndSetTargets (PointerEventData eventData) {
            // In this mode the list is filled from Targets, so the forwarded calls go to the
            // fixed target list.
            if (PropagateToTargets) {
                // prevPos is not updated in this mode, so the position cache applies only in
                // raycast mode.
                PropagateTo.Clear();
                PropagateTo.AddRange(Targets);
                return true;
            }

            // Don't want to run the UI raycast again just to set the same objects to propagate to.
            if (eventData.position == prevPos) {
                // At the same position the previous event's list is reused, even if the objects
                // under the pointer have changed since then.
                if (PropagateTo.Count > 0) {
                    return true;
                }
                return false;
            }

            prevPos = eventData.position;

            PropagateTo.Clear();
            // tempResults is reused across calls and receives the UI hits under the pointer from
            // the active raycasters.
            EventSystem.current.RaycastAll(eventData, tempResults);

            if (tempResults.Count > 0) {
                for (int i = 0; i < tempResults.Count; i++) {
                    // Converts the hit's layer into a one-bit mask: a hit on layer 5 gives 32,
                    // which passes if TouchInputMask has bit 5 set.
                    layerNames[0] = LayerMask.LayerToName(tempResults[i].gameObject.layer);
                    int layerMaskValue = LayerMask.GetMask(layerNames);
                    if ((_layerMaskValue & layerMaskValue) != 0) {
                        // This object is skipped so that an event is not sent back to the handler
                        // that forwarded it.
                        if (tempResults[i].gameObject != gameObject) {
                            PropagateTo.Add(tempResults[i].gameObject);
                        }
                    }
                }
            }

            return PropagateTo.Count > 0;
        }
    }
}
