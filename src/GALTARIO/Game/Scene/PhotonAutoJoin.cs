/*
 * Declares a MonoBehaviour component with no members or behaviour of its own.
 */
using UnityEngine;
using GALTARIO.Common.Service;

namespace GALTARIO.Game.Scene {
  public class PhotonAutoJoin : MonoBehaviour {
  }
}
