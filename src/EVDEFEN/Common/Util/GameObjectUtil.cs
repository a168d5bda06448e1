/*
 * Declares an empty abstract class in the EVDEFEN.Common.Util namespace.
 */
using UnityEngine;

namespace EVDEFEN.Common.Util
{
    public abstract class GameObjectUtil
    {
    }
}
