/*
 * Opens the store address held in Storage.GameConfig in the system's URL handler when GoToStore is
 * called.
 */
using UnityEngine;
using GALTARIO.Common.UI.SmartUI;
using GALTARIO.Common.UI;
using GALTARIO.Common.UI.Window;
using GALTARIO.Common.Unity;
using UnityEngine.UI;
using GALTARIO.Game.Model;
using GALTARIO.Common.Model;

namespace GALTARIO.Game.UI.Template
{
    public class PageUpdate : UITemplate
    {
        public void GoToStore()
        {
            var url = Storage.GameConfig.GameStoreUrl;
            Application.OpenURL(url);
        }
    }
}
