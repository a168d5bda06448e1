using UnityEngine;

namespace GALTARIO.Game.UI
{
    /// <summary>
    /// Turns the weapon preview of the menu around its up axis and lets it bob gently while
    /// enabled.
    /// </summary>
    public class FloatingWeapon : MonoBehaviour
    {
        public float RotationSpeed = 30f;  // degrees per second
        public float FloatHeight = 0.05f;
        public float FloatSpeed = 1f;      // bobs per second

        private Vector3 _origin;

        void OnEnable()
        {
            _origin = transform.localPosition;
        }

        void OnDisable()
        {
            transform.localPosition = _origin;
        }

        void Update()
        {
            transform.Rotate(0f, RotationSpeed * Time.deltaTime, 0f, Space.World);
            transform.localPosition = _origin + Vector3.up * (Mathf.Sin(Time.time * FloatSpeed * 2f * Mathf.PI) * FloatHeight);
        }
    }
}
