/*
 * Builds the same kind of status line, but takes the name from the PhotonPlayer held in player
 * rather than from the actor. UpdateStatus rebuilds text.text from scratch on every call. Each
 * step reads the previous result back out of the Text and wraps it with health or DEAD/WAIT, then
 * with the bracketed spawn node. With no player set the label shows "*", even if an actor is
 * attached.
 */
using UnityEngine;
using System.Text;
using GALTARIO.Game.SpawnPoint;
using GALTARIO.Game.Weapon;
using GALTARIO.Game.Actor;
using GALTARIO.Game.Service.PhotonPUN;
using UnityEngine.UI;

namespace TEST.Photon.InGame
{
  [RequireComponent (typeof (Text))]
  public class PhotonPlayerListenerLabelOld : MonoBehaviour
  {
    public Text text;
    public BaseActor actor;
    public PlayerWeaponManager[] weaponManagers = null;
    public SpawnableObject spawnable = null;

    [HideInInspector]
    public PhotonPlayer player;
    StringBuilder builder = new StringBuilder ();

    void Awake ()
    {
      if (text == null) {
        text = GetComponent <Text> ();
      }
      text.text = "*";
    }

    public void AddSpawnableObject (SpawnableObject spawnable)
    {
      this.spawnable = spawnable;
      actor = spawnable.GetComponent <BaseActor> ();
      if (actor != null) {
        weaponManagers = actor.gameObject.GetComponentsInChildren <PlayerWeaponManager> ();
      }
    }

    public void RemoveSpawnableObject (SpawnableObject spawnable)
    {
      this.spawnable = null;
      actor = null;
    }

    public void UpdateStatus ()
    {
      if (player != null) {
        if (string.IsNullOrEmpty (player.name)) {
          // A player with no name falls back to Player plus its ID, so ID 2 gives "Player2".
          text.text = string.Format ("Player{0}", player.ID);
        } else {
          text.text = IPhotonService.formatPlayerName (player);
        }

        if (actor != null) {
          // Only IsPlaying selects the health line, and any other state that is not dead shows
          // WAIT.
          if (actor.IsPlaying) {
            if (weaponManagers.Length == 0) {
              text.text = string.Format ("{0} H:{1}", text.text, actor.CurrentHealth);
            } else {
              text.text = string.Format ("{0} H:{1} A:{2}", text.text, actor.CurrentHealth, getWeaponStatus ());
            }
          } else if (actor.IsDead) {
            text.text = string.Format ("{0} DEAD", text.text);
          } else {
            text.text = string.Format ("{0} WAIT", text.text);
          }

          if (spawnable != null) {
            if (spawnable.clientState == ClientState.Playing) {
              // A zero respawnDelay shows just the bracketed node. Otherwise the countdown is
              // respawnTime minus Time.time, held at zero or above.
              if (spawnable.respawnDelay == 0f) {
                text.text = string.Format ("[{0}] {1}", spawnable.currentNodeId, text.text);
              } else {
                text.text = string.Format ("[{0}] {1} RESPAWN {2:0} s", spawnable.currentNodeId, text.text, Mathf.Max (0f, spawnable.respawnTime - Time.time));
              }
            } else {
              text.text = string.Format ("[{0}] {1} {2}", spawnable.currentNodeId, text.text, spawnable.clientState);
            }
          }
        }
      } else {
        // Checking first keeps the Text from being rewritten on every call while no player is set.
        if (text.text != "*") {
          text.text = "*";
        }
      }
    }

    string getWeaponStatus ()
    {
      builder.Length = 0;
      for (int i = 0; i < weaponManagers.Length; i++) {
      }
      return builder.ToString ();
    }
  }
}
