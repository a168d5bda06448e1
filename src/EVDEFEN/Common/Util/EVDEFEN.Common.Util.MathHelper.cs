/*
 * Static helpers that measure, in degrees, the angle from one transform's facing to another
 * transform's position: in full 3D, flattened onto the horizontal plane, or as a pitch difference.
 */
using System.Linq;
using UnityEngine;

namespace EVDEFEN.Common.Util
{
    public class MathHelper
    {
        /**
         * Return the angle between [0..360]
         */
        public static float AngleBetween3D(Transform from, Transform to)
        {
            // Vector3.Angle gives only 0–180. The sign of the cross product along from.up then
            // picks the side, so a target 90° off on the negative side returns 270.
            var dir = (to.position - from.position).normalized;
            var angle = Vector3.Angle(from.forward, dir);
            var vertical = Vector3.Dot(Vector3.Cross(from.forward, dir).normalized, from.up);

            if (vertical > 0)
                return angle;

            return 360 - angle;
        }
        public static float AngleBetween2DHorizontal(Transform from, Transform to, bool to360 = false)
        {
            // Y is cleared on both vectors, so height differences are ignored. A target 30° off on
            // the non-positive side returns -30, or 330 when to360 is set.
            var dir = (to.position - from.position).normalized;
            Vector3 fromForward = from.forward;
            dir.y = 0;
            fromForward.y = 0;
            var angle = Vector3.Angle(fromForward, dir);
            var vertical = Vector3.Dot(Vector3.Cross(fromForward, dir).normalized, Vector3.up);

            if (to360)
            {
                if (vertical <= 0)
                    return 360 - angle;

                return angle;
            }
            else
            {
                if (vertical <= 0)
                    angle = -angle;

                return angle;
            }
        }

        public static float AngleBetween2DVertical(Transform from, Transform to, bool to360 = false)
        {
            var dir = to.position - from.position;
            Vector3 lookDir = Quaternion.LookRotation(dir, from.up).eulerAngles;
            lookDir.y = from.localRotation.y;
            lookDir.z = from.localRotation.z;
            // The difference is wrapped into the range -180 to 180 before the sign is flipped. For
            // example, 350 - 10 = 340 becomes -20, and the method returns 20.
            float rot = from.localRotation.eulerAngles.x - lookDir.x;
            if (rot > 180)
                rot = rot - 360;
            else if (rot < -180)
                rot = rot + 360;
            return -rot;
        }
    }
}
