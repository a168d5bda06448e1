// Stand-in for the Unity engine: Animator (keeps parameters and the played state), AnimatorStateInfo, Avatar, legacy Animation.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public partial class Avatar : Object
    {
        public bool isValid => true; // a loaded placeholder avatar stands for a valid rig
    }

    public struct AnimatorStateInfo
    {
        internal int hash;
        public int shortNameHash => hash;
        public int fullPathHash => hash;
        public bool IsName(string name) => Animator.StringToHash(name) == hash;
    }

    public partial class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public Avatar avatar;
        public float speed = 1f;

        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        readonly Dictionary<int, int> states = new Dictionary<int, int>();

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

        T Get<T>(int id) => parameters.TryGetValue(id, out object v) && v is T x ? x : default;
        public bool GetBool(int id) => Get<bool>(id);
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public void SetBool(int id, bool value) => parameters[id] = value;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public float GetFloat(int id) => Get<float>(id);
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public void SetFloat(int id, float value) => parameters[id] = value;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public int GetInteger(int id) => Get<int>(id);
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public void SetInteger(int id, int value) => parameters[id] = value;
        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetTrigger(int id) => parameters[id] = true;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => parameters[id] = false;
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(StringToHash(stateName), layer, normalizedTime);
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => states[layer < 0 ? 0 : layer] = stateNameHash;
        public void CrossFade(string stateName, float transitionDuration, int layer = -1) => Play(stateName, layer);
        public void StopPlayback() { } // playback of a recording: nothing is recorded here
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
            => new AnimatorStateInfo { hash = states.TryGetValue(layerIndex, out int h) ? h : 0 };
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
