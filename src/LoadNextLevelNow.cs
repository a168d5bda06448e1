/*
 * Loads the scene named NextLevelName as soon as this object starts.
 */
using UnityEngine;

public class LoadNextLevelNow : MonoBehaviour
{
	public string NextLevelName;

	void Start()
	{
		Debug.Log ("*");
		Debug.Log ("LoadLevel="+NextLevelName);
		Application.LoadLevel(NextLevelName);
		Debug.Log ("*");
	}
}
