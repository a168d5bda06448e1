using GALTARIO.Util;

namespace EVDEFEN.Common.UI.Window
{
    /// <summary>
    /// Declares no members beyond those inherited from UnityBehaviour.
    /// </summary>
    public class MediatorBase : UnityBehaviour
    {

    }
}
