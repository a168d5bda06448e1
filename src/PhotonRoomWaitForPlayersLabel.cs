/*
 * Shows a localized wait-for-players message while the room is playing and still waiting, and
 * hides it otherwise. PhotonRoomListenerTimer calls OnRoomManagerChange on room changes and once
 * when the remaining time passes the lock time.
 */
using GALTARIO.Game.Scene;
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Common.UI.Window;
using UnityEngine.Serialization;

[RequireComponent (typeof(Text))]
public class PhotonRoomWaitForPlayersLabel : MonoBehaviour
{
    public Text text;
    public string TextToken;
    void Start()
    {
        if (text == null)
        {
            text = GetComponent<Text>();
        }
        text.text = Localization.Get(TextToken);
    }

    public void OnRoomManagerChange(RoomManager manager, object data)
    {
        if (text != null)
        {
            if (manager._roomState == RoomState.Playing)
            {
                int count = manager.GetPlayerCount();
                int time = manager.GetRemainingTime();
                int lockTime = manager.GetRoomLockTime();
                // && binds tighter than ||, so the label hides with two or more players, or when
                // the time is below the lock time but not zero. Example: one player with 30
                // seconds left and lock time 40 hides it, while 0 seconds left shows it.
                if (count >= 2 || time < lockTime && time != 0)
                {
                    text.enabled = false;
                }
                else
                {
                    text.enabled = true;
                }
            }
            else
            {
                // Outside Playing the label is hidden.
                if (text.enabled)
                {
                    text.enabled = false;
                }
            }
        }
    }
}
