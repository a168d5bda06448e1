using UnityEngine;
using GALTARIO.Game.Model;
using GALTARIO.Util;

namespace GALTARIO.Game.UI.InMenu
{
    /// <summary>
    /// Shows the display model of the player's selected mech under this object.
    /// </summary>
    public class MechDisplay : MonoBehaviour
    {
        private GameObject _model;
        private MechModel _shown;

        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Replaces the model shown when the selection has changed since the last call.
        /// </summary>
        public void Render()
        {
            MechModel mech = Storage.PlayerSelection.Mech;
            if (_model != null && mech == _shown)
            {
                return;
            }
            if (_model != null)
            {
                Destroy(_model);
                _model = null;
            }
            _shown = mech;

            GameObject prefab = mech == null ? null : ResourceResolver.Load<GameObject>(mech, ResourceResolver.Suffix.DISPLAY);
            if (prefab == null)
            {
                logger.LogWarning("Render {0} mech={1} NOT_FOUND", gameObject.name, mech == null ? null : mech.Id);
                return;
            }
            _model = (GameObject)Instantiate(prefab, transform.position, transform.rotation);
            _model.transform.SetParent(transform);
        }
    }
}
