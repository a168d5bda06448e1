using UnityEngine;
using GALTARIO.Util;

namespace GALTARIO.Game.UI.InMenu
{
    /// <summary>
    /// Lets a menu page redraw the mech preview that lives in the 3D scene.
    /// </summary>
    public class MechDisplayProxy : MonoBehaviour
    {
        public MechDisplay Display;  // looked up in the scene when not set

        private static Logger logger = LogManager.GetCurrentClassLogger();

        public void Render()
        {
            if (Display == null)
            {
                Display = FindObjectOfType<MechDisplay>();
            }
            if (Display != null)
            {
                Display.Render();
            }
            else
            {
                logger.LogWarning("Render {0} NO_DISPLAY", gameObject.name);
            }
        }
    }
}
