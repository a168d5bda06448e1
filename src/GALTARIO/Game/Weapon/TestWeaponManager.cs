/*
 * Drives a fixed weapon manager every frame with a zero vector, for testing.
 */
using UnityEngine;

namespace GALTARIO.Game.Weapon
{
    public class TestWeaponManager : FixedWeaponManager
    {
        protected override void Awake()
        {
            base.Awake();
        }

        void Update()
        {
            UpdateState(Vector3.zero);
        }
    }
}
