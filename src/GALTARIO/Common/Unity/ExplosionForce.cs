/*
 * Pushes every moving rigidbody within radius away from an explosion point, harder the nearer it
 * is, with some lift, so a ragdoll flies apart.
 */
using UnityEngine;

namespace GALTARIO.Common.Unity
{
    public class ExplosionForce : MonoBehaviour {
        public float force = 20f;
        public float radius = 10f;
        public float upwardsModifier = 1f;

        public void Explode(Vector3 point) {
            Rigidbody[] bodies = FindObjectsOfType<Rigidbody>();
            for (int i = 0; i < bodies.Length; i++) {
                Rigidbody body = bodies[i];
                Vector3 away = body.position - point;
                float distance = away.magnitude;
                if (body.isKinematic || distance > radius) {
                    continue;
                }
                away.y += upwardsModifier;
                body.AddForce(away.normalized * (force * (1f - distance / radius)), ForceMode.Impulse);
            }
        }
    }
}
