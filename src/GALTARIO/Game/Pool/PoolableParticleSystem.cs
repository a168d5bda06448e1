using UnityEngine;

namespace GALTARIO.Game.Pool {
    public class PoolableParticleSystem : PoolableObject {
        private ParticleSystem _particle;

        void Awake() {
            // Fetch the first ParticleSystem in our hierarchy
            _particle = GetComponentsInChildren<ParticleSystem>(true)[0];
        }

        public override void Refresh() {
            base.Refresh();
            // Clear all particles from the system
            _particle.Clear();
        }
    }
}
