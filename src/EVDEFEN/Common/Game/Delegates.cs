/*
 * Two callback signatures that hand over a Unity component, limited to Component subtypes, with
 * either a context object or an enabled flag.
 */
using UnityEngine;

namespace EVDEFEN.Common.Game
{
    public delegate void OnChanged<T>(T component, object context) where T : Component;
    public delegate void OnComponent<T>(T component, bool enabled) where T : Component;
}
