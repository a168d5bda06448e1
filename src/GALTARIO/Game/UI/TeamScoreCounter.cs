/*
 * Team score readout that shows "--" until both teams are known. It then prints each team's score
 * as two digits. Update keeps starting a delayed lookup against the room manager until a team
 * number above UNKOWN is found for both sides.
 */
using System.Collections;
using System.Collections.Generic;
using GALTARIO.Game.Actor;
using GALTARIO.Game.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace GALTARIO.Game.UI
{
		public class TeamScoreCounter : MonoBehaviour
		{
				[SerializeField]
				private Text FriendlyLabel;
				[SerializeField]
				private Text HostileLabel;

				[SerializeField]
				private TeamplayRewards friendlyTeam;
				[SerializeField]
				private TeamplayRewards hostileTeam;
				private bool hasTeams = false;
				/// <summary>
				/// Set while a lookup coroutine is waiting, so that Update does not start another
				/// one each frame.
				/// </summary>
				private bool gettingTeams = false;

				private void Start ()
				{
						HostileLabel.text = "--";
						FriendlyLabel.text = "--";
				}

				private IEnumerator getTeams ()
				{
						// The half-second wait spaces out retries; if a team is still unknown,
						// Update starts the next attempt.
						yield return new WaitForSeconds (0.5f);
						IRoomManager manager = RoomManager.getRoomManager ();
						TeamplayRewards aTeam;
						// Only a side whose team number is still UNKOWN is replaced, and only by a
						// team the manager reports with a real number.
						if (friendlyTeam.Team == TeamNumber.UNKOWN) {
								aTeam = manager.getFiendlyTeam ();
								if (aTeam != null && aTeam.Team > TeamNumber.UNKOWN) {
										friendlyTeam = aTeam;
								}
						}
						if (hostileTeam.Team == TeamNumber.UNKOWN) {
								aTeam = manager.getHostileTeam ();
								if (aTeam != null && aTeam.Team > TeamNumber.UNKOWN) {
										hostileTeam = aTeam;
								}
						}
						hasTeams = friendlyTeam.Team > TeamNumber.UNKOWN && hostileTeam.Team > TeamNumber.UNKOWN;
						gettingTeams = false;
				}

				private void Update ()
				{
						if (hasTeams) {
								// "D2" pads to at least two digits, so 7 shows as "07" and 123
								// stays "123".
								FriendlyLabel.text = friendlyTeam.TeamScore.ToString ("D2");
								HostileLabel.text = hostileTeam.TeamScore.ToString ("D2");
						} else if (!gettingTeams) {
								gettingTeams = true;
								StartCoroutine (getTeams ());
						}
				}
		}
}
