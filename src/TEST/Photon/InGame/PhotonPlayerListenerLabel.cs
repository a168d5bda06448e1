/*
 * Turns one spawned player's actor state into a single line of UI text. AddSpawnableObject caches
 * the actor, its weapon managers and its PhotonView, then ResetStatus fixes the display name once.
 * UpdateStatus can be called repeatedly: it rebuilds the line from health or life state, then adds
 * the spawn node and either a respawn countdown or the connection state. The Text is only written
 * when the line changes, and "*" marks a label with no actor.
 */
using UnityEngine;
using System.Text;
using GALTARIO;
using GALTARIO.Game.Actor;
using GALTARIO.Game.Service.PhotonPUN;
using GALTARIO.Game.SpawnPoint;
using GALTARIO.Game.Weapon;
using UnityEngine.UI;

namespace TEST.Photon.InGame
{
  [RequireComponent (typeof (Text))]
  public class PhotonPlayerListenerLabel : MonoBehaviour
  {
    public Text text;
    public BaseActor actor;
    public PlayerWeaponManager[] weaponManagers = null;
    public SpawnableObject spawnable = null;
    PhotonView photonView;
    string playerName;
    string currentText;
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

      photonView = PhotonView.Get (spawnable);
      // ResetStatus reads both the actor and this view, so it must run after they are cached.
      ResetStatus ();
    }

    public void RemoveSpawnableObject (SpawnableObject spawnable)
    {
      // Only actor is cleared, and UpdateStatus checks only actor, so its next call shows "*".
      this.spawnable = null;
      actor = null;
    }

    public void ResetStatus ()
    {
      if (actor == null) {
        return;
      }
      // With an empty name online, the label falls back to UNK plus actorId, so actorId 3 gives
      // "UNK3".
      if (PhotonNetwork.offlineMode) {
        playerName = (string)actor.PlayerName;
      } else if (string.IsNullOrEmpty (actor.PlayerName)) {
        playerName = string.Format ("UNK{0}", actor.actorId);
      } else {
        playerName = IPhotonService.formatPlayerName (photonView, actor.PlayerName);
      }
    }

    public void UpdateStatus ()
    {
      if (actor != null) {
        if (actor.IsPlaying || actor.IsPaused) {
          if (weaponManagers.Length == 0) {
            currentText = string.Format ("{0} H:{1}", playerName, actor.CurrentHealth);
          } else {
            currentText = string.Format ("{0} H:{1} A:{2}", playerName, actor.CurrentHealth, getWeaponStatus ());
          }
        } else if (actor.IsDead) {
          currentText = string.Format ("{0} DEAD", playerName);
        } else {
          currentText = string.Format ("{0} WAIT", playerName);
        }

        if (spawnable != null) {
          if (spawnable.clientState == ClientState.Playing) {
            // With respawnTime 12.4 and Time.time 10, the label shows "RESPAWN 2 s". Max stops it
            // going negative once that time has passed.
            if (spawnable.respawnTime > 0f) {
              currentText = string.Format ("{0}: {1} RESPAWN {2:0} s", spawnable.currentNodeId, currentText, Mathf.Max (0f, spawnable.respawnTime - Time.time));
            } else if (spawnable.currentNodeId != -1) {
              currentText = string.Format ("{0}: {1}", spawnable.currentNodeId, currentText);
            } else {
              // A node id of -1 is shown as "-" instead of the number.
              currentText = string.Format ("-: {0}", currentText);
            }
          } else {
            currentText = string.Format ("{0}: {1} {2}", spawnable.currentNodeId, currentText, spawnable.clientState);
          }
        }

        // Comparing first avoids reassigning the Text on every call when nothing changed.
        if (text.text != currentText) {
          text.text = currentText;
        }
      } else {
        if (currentText != "*") {
          currentText = "*";
          text.text = currentText;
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
