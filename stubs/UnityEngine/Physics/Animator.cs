// Stand-in for the Unity engine: Animator (keeps its parameters), Avatar, legacy Animation.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public partial class Avatar : Object
    {
        public bool isValid => true; // a loaded placeholder avatar stands for a valid rig
    }

    public partial class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public Avatar avatar;

        readonly Dictionary<int, bool> parameters = new Dictionary<int, bool>();

        // CRC-32 of the name, so "" gives 0 as in Unity.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            return (int)~crc;
        }

        public bool GetBool(int id) => parameters.TryGetValue(id, out bool v) && v;
        public void SetBool(int id, bool value) => parameters[id] = value;
        public void SetTrigger(string name) => parameters[StringToHash(name)] = true;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { } // no state machine runs here
        public void StopPlayback() { } // playback of a recording: nothing is recorded here
    }

    public partial class AnimationClip
    {
        public float length;
    }

    public partial class Animation : Behaviour
    {
        public AnimationClip clip;
        float time = -1f; // < 0: not playing

        public bool isPlaying => time >= 0f;

        public bool Play()
        {
            if (clip == null || !isActiveAndEnabled) return false;
            time = 0f;
            return true;
        }
        public void Stop() => time = -1f;

        internal static void StepAll(float dt)
        {
            foreach (Animation a in Object.FindObjectsOfType<Animation>())
                if (a.isPlaying && a.enabled && (a.clip == null || (a.time += dt) >= a.clip.length)) a.time = -1f;
        }
    }
}
