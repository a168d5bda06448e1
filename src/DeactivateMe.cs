/*
 * Deactivates its own GameObject in Awake, the first time it becomes active.
 */
using UnityEngine;

public class DeactivateMe : MonoBehaviour
{

    void Awake()
    {
      gameObject.SetActive (false);
    }
}
