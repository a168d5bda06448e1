// Stand-in for the Unity engine: LayerMask and the layer name table.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int v) => new LayerMask { m_Mask = v };

        // Unity's built-in layers; any other name gets the next free user layer from 8, kept for the run.
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (names)
            {
                int i = Array.IndexOf(names, layerName);
                if (i >= 0) return i;
                // Unity returns -1 for a name with no layer defined, but here such a name takes
                // the first empty slot from 8 up.
                for (i = 8; i < 32; i++)
                    if (names[i] == "") { names[i] = layerName; return i; }
                return -1;
            }
        }

        public static string LayerToName(int layer)
        {
            lock (names) return layer >= 0 && layer < 32 ? names[layer] : "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                // A name with no layer takes a new one in NameToLayer, so it sets a bit here,
                // while Unity leaves it out of the mask.
                if (l != -1) mask |= 1 << l;
            }
            return mask;
        }
    }
}
