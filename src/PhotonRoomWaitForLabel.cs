using UnityEngine;
using GALTARIO.Game.Scene;

[RequireComponent(typeof(UnityEngine.UI.Text))]
public class PhotonRoomWaitForLabel : MonoBehaviour{

	public UnityEngine.UI.Text text;

	private string status;

	void Start () {
		if (this.text == null)  // if reference is not set to a Text instance
		{
			this.text = this.GetComponent<UnityEngine.UI.Text>();    // get attached Text instance
		}
		
		this.text.text = "WAIT FOR OTHER PLAYERS TO JONI...!!!";
	}

	public void OnRoomManagerChange(RoomManager manager ,object data){
		if (this.text != null)  // if reference is not set to a Text instance
		{	
			int players = manager.GetPlayerCount();
			int remainSec = manager.GetRemainingTime();
			if (players <= 2 && remainSec > 120)
			{
			}
		}
	}
}
