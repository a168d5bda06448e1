/*
 * Shows the saved network nickname in the PlayerName field, and when editing ends, stores the
 * trimmed text back in local settings and saves the game.
 */
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.Model;
using GALTARIO.Common.UI;
using GALTARIO.Game.Model;


namespace GALTARIO.Game.UI.Template
{
    public class PageMultiplayer : UITemplate
    {
        private InputField _input;
        private string _playerName = string.Empty;

        public override void Render()
        {
            _input = transform.FindChild("PlayerName").GetComponent<InputField>();
            _playerName = Storage.LocalSettings.NetworkPlayerSettings.NickName;
            // A null or empty nickname leaves whatever text the field already has.
            if (_playerName != null && _playerName.Length > 0)
            {
                _input.text = _playerName;
            }
        }

        public void EndEdit(string input)
        {
            _playerName = input.Trim(); 
            Storage.LocalSettings.NetworkPlayerSettings.NickName = _playerName;
            
            //save it
            Storage.SaveGame();
        }
    }
}
