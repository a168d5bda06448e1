// Stand-in for the Unity engine: Camera (a plain perspective projection; nothing is rendered).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera[] allCameras
        {
            get
            {
                var l = new List<Camera>();
                foreach (var c in FindObjectsOfType<Camera>()) if (c.isActiveAndEnabled) l.Add(c);
                return l.ToArray();
            }
        }
        public static int allCamerasCount => allCameras.Length;

        // The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (var c in allCameras) if (c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        float TanHalf => (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        // x, y in 0..1 across the view, z the distance in front of the camera (negative behind it).
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float th = TanHalf;
            return new Vector3(0.5f + 0.5f * p.x / (p.z * th * aspect), 0.5f + 0.5f * p.y / (p.z * th), p.z);
        }
    }
}
