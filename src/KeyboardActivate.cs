/*
 * Toggles a UI object on each press of a chosen key. With moveAway set, it shifts the object by
 * hideOffset and back; otherwise it sets every direct child active or inactive. Start applies
 * initialState once.
 */
using UnityEngine;

public class KeyboardActivate : MonoBehaviour {

	public bool initialState;
	public bool moveAway;
	public Vector3 originalPosition;
	public Vector3 hidePosition;
	public Vector3 hideOffset = new Vector3 (0, 1020, 0);
		
	bool currentState;
	public KeyCode testActivateChildren = KeyCode.F10;

	void Start () {
		if (moveAway) {
			// The shown position is captured only once at Start, so showing the object again
			// undoes any later move.
			originalPosition = gameObject.transform.position;
			hidePosition = originalPosition + hideOffset;
		}
		currentState = initialState;
		changeState (currentState);
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.anyKeyDown && Input.GetKeyDown(testActivateChildren)) { 
			currentState = !currentState;
			changeState (currentState);
		}
	}

	void changeState(bool newState) {
		if (moveAway) {
			if (newState) {
				gameObject.transform.position = originalPosition;
			} else {
				gameObject.transform.position = hidePosition;
			}
		} else {
			for (int i = 0; i < gameObject.transform.childCount; i++) {
				gameObject.transform.GetChild(i).gameObject.SetActive(newState);
			}
		}
	}
}
