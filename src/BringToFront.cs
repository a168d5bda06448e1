/*
 * On every enable, moves this object last among its siblings, so in UI it draws on top.
 */
using UnityEngine;

public class BringToFront : MonoBehaviour
{

    void OnEnable()
    {
        transform.SetAsLastSibling();
    }

}
