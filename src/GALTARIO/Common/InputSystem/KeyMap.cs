/*
 * The bindings of one input device: for each VirtualKey the named axes and buttons that feed it.
 * JsonToKeyConfiguration reads a keymap file into one KeyMap per device name:
 * { "<device>": { "<VirtualKey>": [ { "name": "touch.axis.look", "isAxis": true, "inverted": false,
 *   "sensitivity": 1, "condition": "NON_ZERO", "orientation": "HORIZONTAL" }, ... ], ... }, ... }
 * Only "name" is required; the others default as in KeyProperty. Keys VirtualKey lacks are skipped.
 */
using System;
using System.Collections.Generic;
using GALTARIO.Util;

namespace GALTARIO.Common.InputSystem
{
    public class KeyMap
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        private Dictionary<VirtualKey, List<KeyProperty>> _keys = new Dictionary<VirtualKey, List<KeyProperty>>();

        /// <summary>
        /// Null when nothing is bound to the key.
        /// </summary>
        public List<KeyProperty> Get(VirtualKey key)
        {
            List<KeyProperty> keys;
            return _keys.TryGetValue(key, out keys) ? keys : null;
        }

        public static Dictionary<string, KeyMap> JsonToKeyConfiguration(string json)
        {
            Dictionary<string, KeyMap> ret = new Dictionary<string, KeyMap>();
            Dictionary<string, object> devices = Json.Deserialize(json) as Dictionary<string, object>;
            if (devices == null)
            {
                logger.LogError("keymap is not a JSON object");
                return ret;
            }
            foreach (KeyValuePair<string, object> device in devices)
            {
                KeyMap map = new KeyMap();
                foreach (KeyValuePair<string, object> entry in (Dictionary<string, object>)device.Value)
                {
                    VirtualKey key;
                    if (!Enum.TryParse(entry.Key, out key))
                    {
                        logger.LogWarning("keymap {0}: unknown key {1}", device.Key, entry.Key);
                        continue;
                    }
                    // One binding may stand alone instead of in a list.
                    List<object> bindings = entry.Value as List<object> ?? new List<object> { entry.Value };
                    List<KeyProperty> keys = new List<KeyProperty>();
                    foreach (Dictionary<string, object> b in bindings)
                    {
                        keys.Add(new KeyProperty((string)b["name"], field(b, "isAxis", false), field(b, "inverted", false),
                            Convert.ToSingle(field<object>(b, "sensitivity", 1f)),
                            field(b, "condition", KeyTriggerCondition.NON_ZERO), field(b, "orientation", AxisOrientation.NONE)));
                    }
                    map._keys[key] = keys;
                }
                ret[device.Key] = map;
            }
            return ret;
        }

        private static T field<T>(Dictionary<string, object> binding, string name, T defaultValue)
        {
            object value;
            if (!binding.TryGetValue(name, out value) || value == null)
            {
                return defaultValue;
            }
            if (typeof(T).IsEnum)
            {
                return (T)Enum.Parse(typeof(T), (string)value);
            }
            return (T)value;
        }
    }
}
