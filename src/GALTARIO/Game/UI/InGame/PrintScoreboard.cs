/*
 * Builds the scoreboard text from the room manager's players, one formatted line each with name,
 * kills and deaths, and writes it to the Scores text.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using GALTARIO.Game.Actor;
using GALTARIO.Game.Scene;

namespace GALTARIO.Game.UI.InGame
{
    /// <summary>
    /// Scoreboard of the in-game menu: one line per player in the room, most kills first.
    /// </summary>
    public class PrintScoreboard : MonoBehaviour
    {
        public Text Scores;
        public string LineFormat = "{0}   {1} / {2}"; // name, kills, deaths

        public void UpdateScores()
        {
            if (Scores == null)
            {
                // Falls back to a Text on this object when none was set.
                Scores = GetComponent<Text>();
            }

            IRoomManager room = RoomManager.getRoomManager();
            // Sorts a copy, so the room's own player collection keeps its order; no room manager
            // gives an empty board.
            List<BaseActor> players = room == null ? new List<BaseActor>() : new List<BaseActor>(room.getAllPlayers());
            // Comparing b to a gives descending order; List.Sort is unstable, so tied players may
            // swap places between calls.
            players.Sort((a, b) => b.rewards.KillCount.CompareTo(a.rewards.KillCount));

            StringBuilder text = new StringBuilder();
            for (int i = 0; i < players.Count; i++)
            {
                text.AppendLine(string.Format(LineFormat, (string)players[i].PlayerName, players[i].rewards.KillCount, players[i].rewards.DeathCount));
            }
            Scores.text = text.ToString();
        }
    }
}
