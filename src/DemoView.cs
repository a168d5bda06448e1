/*
 * A base for views whose Render redraws them from current state.
 */
using UnityEngine;

public abstract class DemoView : MonoBehaviour
{
    public abstract void Render();

}
