/*
 * Fires the Submit entries of the EventTrigger on this object whenever the component is disabled,
 * including just before destruction.
 */
using UnityEngine;
using UnityEngine.EventSystems;


[RequireComponent(typeof(EventTrigger))]
public class OnDestroyExecute : MonoBehaviour
{

    public EventTrigger eventTriggerSubmit;
    public string activatorTag = "Player";

    private static GALTARIO.Util.Logger logger = GALTARIO.Util.LogManager.GetCurrentClassLogger();

    void Start()
    {
        // Replaces any Inspector value; RequireComponent guarantees an EventTrigger is present.
        eventTriggerSubmit = GetComponent<EventTrigger>();
    }

    void OnDisable()
    {
        logger.Log("OnDestroyExecute: '{0}'", EVDEFEN.Common.UnityBehaviour.GetHierarchy(gameObject));
        BaseEventData data = new BaseEventData(EventSystem.current);
        eventTriggerSubmit.OnSubmit(data);
    }

}
