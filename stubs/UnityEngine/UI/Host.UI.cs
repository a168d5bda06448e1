// Stand-in for the Unity engine: the host's UI side (click, type, describe) for run/ and the tests.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
    public static partial class Host
    {
        // A left click at the object's centre, as the input module delivers it: enter on the object and its
        // parents, down to the first handler up the parents (the selection moves), up, and click when the
        // press and the click handler are the same object. False when nothing could take the click.
        public static bool Click(string path)
        {
            var go = Find(path);
            if (go == null || !go.activeInHierarchy || !CanvasGroup.Allows(go.transform, g => g.blocksRaycasts)) return false;
            var es = EventSystem.current;
            var pos = EventSystem.ScreenRect(go.transform).center;
            var data = new PointerEventData(es)
            {
                position = pos, pressPosition = pos, clickTime = Time.unscaledTime, clickCount = 1,
                eligibleForClick = true, pointerEnter = go, rawPointerPress = go
            };
            for (var t = go.transform; t != null; t = t.parent) ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);

            if (es != null && ExecuteEvents.GetEventHandler<ISelectHandler>(go) != es.currentSelectedGameObject) es.SetSelectedGameObject(null, data);
            var pressed = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            data.pointerPress = pressed;

            ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
            var clicked = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            // A press on a control without a click handler (a slider) counts as taken.
            bool ok = pressed != null && (pressed == clicked || clicked == null);
            var sel = ok ? pressed.GetComponent<Selectable>() : null;
            ok = ok && (sel == null || (sel.IsActive() && sel.IsInteractable()));
            if (pressed != null && pressed == clicked) ExecuteEvents.Execute(clicked, data, ExecuteEvents.pointerClickHandler);
            data.eligibleForClick = false;
            data.pointerPress = data.rawPointerPress = null;
            return ok;
        }

        public static bool Type(string path, string text)
        {
            var go = Find(path);
            var field = go != null ? go.GetComponent<InputField>() : null;
            if (field == null || !field.IsActive() || !field.IsInteractable()) return false;
            if (field.text == (text ?? "")) field.onValueChanged.Invoke(field.text);
            else field.text = text;
            field.onEndEdit.Invoke(field.text);
            return true;
        }

        public static List<string> Describe()
        {
            var lines = new List<string>();
            foreach (var r in Roots) Describe(r.transform, r.name, lines);
            return lines;
        }

        static void Describe(Transform t, string path, List<string> lines)
        {
            if (!t.gameObject.activeSelf) return;
            foreach (var c in t.GetComponents<Behaviour>())
            {
                if (!c.enabled) continue;
                switch (c)
                {
                    case Text x: lines.Add(path + ": Text " + Quote(x.text)); break;
                    case Button x: lines.Add(path + ": Button" + (x.IsInteractable() ? "" : " (disabled)")); break;
                    case Toggle x: lines.Add(path + ": Toggle " + (x.isOn ? "on" : "off")); break;
                    case Slider x: lines.Add(path + ": Slider " + x.value.ToString(CultureInfo.InvariantCulture)); break;
                    case InputField x: lines.Add(path + ": InputField " + Quote(x.text)); break;
                }
            }
            for (int i = 0; i < t.childCount; i++) Describe(t.GetChild(i), path + "/" + t.GetChild(i).name, lines);
        }

        static string Quote(string s) => "\"" + s.Replace("\r", "").Replace("\n", "\\n") + "\"";
    }
}
