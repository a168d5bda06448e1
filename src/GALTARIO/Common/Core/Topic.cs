/*
 * Two delegate types taking an ITopic instance plus either object data or a bool flag.
 */
namespace GALTARIO.Common.Core
{
    public delegate void OnChanged<TOPIC>(TOPIC instance, object data) where TOPIC : ITopic;
    public delegate void OnActivated<TOPIC>(TOPIC instance, bool activated) where TOPIC : ITopic;
}
