// Stand-in for the Unity engine: ParticleSystem and TextMesh (plain values, nothing is drawn).
namespace UnityEngine
{
    public partial class ParticleSystem : Component
    {
        public bool loop { get; set; } = true;
        // No particles are simulated, so there are none to clear.
        public void Clear() { }
    }

    public partial class TextMesh : Component
    {
        public string text { get; set; } = "";
    }
}
