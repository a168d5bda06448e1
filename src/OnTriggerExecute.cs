/*
 * Runs an EventTrigger's submit handlers when a collider tagged activatorTag enters this object's
 * trigger. With silentActivation they run at once. Otherwise the game pauses and a dialog shows,
 * and dialogClosed unpauses and runs them only on OK or YES. isActivated blocks repeats until the
 * activator leaves, and with oneTimeTrigger it never resets.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using EVDEFEN.Common.Game;
using EVDEFEN.Common.UI.Window;
using EVDEFEN.Common;
using GALTARIO.Util;

[RequireComponent(typeof(EventTrigger))]
public class OnTriggerExecute : MonoBehaviour {
	public bool silentActivation = false;
	public string activatorTag = "Player";
	public bool oneTimeTrigger = false;
	public DialogData data;
	public EventTrigger eventTriggerSubmit;

	public bool isActivated = false;
	private static Logger logger = LogManager.GetCurrentClassLogger();
	void Start () {
        Collider[] compCollider = GetComponents<Collider>();
        if (compCollider.Length == 0)
        {
            Debug.LogError("Did not find a 'collider' for " + gameObject.name);        
            this.enabled = false;
            return;
        }

        int counter = 0;
        for (int i = 0; i < compCollider.Length; i++)
        {
            if ( compCollider[i].isTrigger )
                counter++;
        }
        if ( counter == 0)
        {
            Debug.LogError("There is no trigger 'collider' in " + gameObject.name);
            this.enabled = false;
            return;
        }

		eventTriggerSubmit = GetComponent<EventTrigger>();
	}

	void OnTriggerEnter (Collider other) {
		if (other.tag != "Untagged")
		{
			Debug.Log("OnTrigger Enter: " + other.gameObject.name + " tag=" + other.tag);
		}
		if ( ! isActivated && activatorTag == other.tag)
		{
			isActivated = true;
			if ( silentActivation )
			{
				excuteEventTrigger();
			}
			else
			{
				DemoTimeManager.Instance.PauseGame();
				// The callback is set on the shared DialogData before the dialog is shown, so the
				// dialog reports back to this trigger's dialogClosed.
				data.callback = dialogClosed;
				DialogManager.Instance.ShowDialog(data);
			}
		}
	}

	void OnTriggerExit (Collider other) {
		if (other.tag != "Untagged")
		{
			Debug.Log("OnTrigger Exit: " + other.gameObject.name + " tag=" + other.tag);
		}
		// Leaving re-arms a repeatable trigger, so the next entry shows the dialog or runs the
		// handlers again.
		if ( ! oneTimeTrigger)
		{
			isActivated = false;
		}
	}
		
	private void dialogClosed(DialogResult result,object callerContext)
	{
		logger.Log("dialogClosed={0} eventTrigger={1}", result, eventTriggerSubmit == null ? "no" : "yes");
		DemoTimeManager.Instance.UnpauseGame();
		// Without an EventTrigger, closing the dialog only unpauses the game and the result is
		// ignored.
		if ( eventTriggerSubmit != null )
		{
			if ( result == DialogResult.OK || result == DialogResult.YES )
			{
				excuteEventTrigger();
			}
		}
	}

	private void excuteEventTrigger()
	{
		logger.Log("excuteEventTrigger: '{0}'", UnityBehaviour.GetHierarchy(gameObject));
		BaseEventData baseEventData = new BaseEventData(EventSystem.current);
		eventTriggerSubmit.OnSubmit(baseEventData);
		if ( oneTimeTrigger )
		{
			// A one-time trigger disables this component after its handlers run, whether they ran
			// silently or after the dialog.
			this.enabled = false;
		}
	}
}
