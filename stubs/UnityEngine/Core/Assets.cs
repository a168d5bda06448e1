// Stand-in for the Unity engine: the asset types as blank placeholders (no art is loaded) and TextAsset.
using System.Text;

namespace UnityEngine
{
    public partial class Texture : Object { public Texture() { } }
    public partial class Texture2D : Texture { public Texture2D() { } }
    public partial class Sprite : Object { public Sprite() { } }
    public partial class Material : Object { public Material() { } }
    public partial class AudioClip : Object { public AudioClip() { } }
    public partial class AnimationClip : Object { public AnimationClip() { } }
    public partial class RuntimeAnimatorController : Object { public RuntimeAnimatorController() { } }
    public partial class PhysicMaterial : Object { public PhysicMaterial() { } }

    public partial class TextAsset : Object
    {
        byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        /// <summary>
        /// This gives back the stored array itself, so a write into it changes what text returns
        /// later. Unity's TextAsset.bytes returns a new copy on each call.
        /// </summary>
        public byte[] bytes => data;
        public override string ToString() => text;
    }
}
