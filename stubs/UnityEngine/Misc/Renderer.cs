// Stand-in for the Unity engine: Renderer and the Material members the scripts call (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        Material shared;
        [NonSerialized] Material instance;

        // As Unity: the first read makes this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (instance == null) { instance = shared != null ? new Material(shared) : new Material(); instance.name = (shared != null ? shared.name : "Default-Material") + " (Instance)"; shared = instance; }
                return instance;
            }
            set { shared = instance = value; }
        }
    }

    public partial class Material
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Material source)
        {
            name = source.name;
            foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
        }

        public void SetFloat(string propertyName, float value) => floats[propertyName] = value;
    }
}
