/*
 * Displays the room's player count, starting at 0 and updated whenever PhotonRoomListenerTimer
 * forwards a room change; the text is written only when the count differs.
 */
using GALTARIO.Game.Scene;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
[RequireComponent (typeof(Text))]
public class PhotonRoomPlayerCounter : MonoBehaviour
{
    public Text text;
    private string status;
    void Start()
    {
        if (text == null)
        {
            text = GetComponent<Text>();
        }
        text.text = "0";
    }

    public void OnRoomManagerChange(RoomManager manager, object data)
    {
        if (text != null)
        {
            int count = manager.GetPlayerCount();
            status = string.Format("{0}", count);
            if (text.text != status)
            {
                text.text = status;
            }
        }
    }
}
