// trying to build a model based on member player rewards for a specific match
// with special consideration for teams
//

using System;
using UnityEngine;
using System.Collections.Generic;

using GALTARIO.Common.Unity;
using GALTARIO.Game.Scene;
using GALTARIO.Util;

using CodeStage.AntiCheat.ObscuredTypes;

namespace GALTARIO.Game.Actor {
	[Serializable]
	public class TeamplayRewards
	{
		/// <summary>
		/// Per-game reward amounts and the multiplier applied to a winning team.
		/// </summary>
		public const float 	rewardTechPerGame = 100;
		public const float 	rewardNanoPerGame = 300;
		public const float	teamWonMultiplier = 3.0f;

		[SerializeField]	private int teamNumber = 0;			
		[SerializeField]	private int totalKillCount = 0;		// what matters most for achieving win status, in "points"
		[SerializeField]	private int netbotKillCount = 0;
		/// <summary>
		/// Teammate kills are counted apart and never added to the score used in the win checks.
		/// </summary>
		[SerializeField]	private int teamMateKillCount = 0;	// number of teammates killed, for net team kill count.

		/// <summary>
		/// Sum of the members' Rank values, rebuilt whenever the member set changes.
		/// </summary>
		[SerializeField]	private int teamRank = 0;			// combined team ranking compared to opponent teams

		[SerializeField]	private TeamplayWinType teamplayWinType;

		[SerializeField]	private int maxPlayers = 0;
		[SerializeField]	private int curPlayers = 0;
		[SerializeField]	private int curNetBots = 0;

		// public properties

		public int Team { get { return teamNumber; } }
		public int MaxPlayers { get { return maxPlayers; } }
		public int CurPlayers { get { return curPlayers; } }
		public int CurNetBots { get { return curNetBots; } }
		public int TeamRank { get { return teamRank; } }
		public bool HasTeamWon { get { return teamplayWinType == TeamplayWinType.Win; } }		// when the type is not 'Draw' or 'Lose'
		public int TeamScore { get { return totalKillCount; } }
		public int TotalKillCount { get { return totalKillCount; } }
		
	    public TeamplayWinType WinType { 
			get { 
				return teamplayWinType; 
			} 
			set {
				teamplayWinType = value;
			}
		}
		
		/// <summary>
		/// Members keyed by actorId, so the same actor can be listed only once.
		/// </summary>
		private Dictionary<int, BaseActor> members = new Dictionary<int, BaseActor>();
		
		// Constructor
		// ==========
		public TeamplayRewards(int teamNumber, int maxPlayers)
		{
			this.teamNumber = teamNumber;
			this.maxPlayers = maxPlayers;
			
			// Every team starts as a draw until the referee decides otherwise.
			teamplayWinType = TeamplayWinType.Draw;
			
			// Registers the team in the shared static list, so Initialize must already have run; a
			// later Initialize starts an empty list and drops every team registered before it.
			teams.Add(this);
		}

		// Setter/External
		// ==========
		public void SetTeamScore(int score)
		{
			totalKillCount = score;
			// Passing null to SetScores always runs the win check, so a score set by hand is
			// judged at once.
			SetScores (null);
		}

		/// <summary>
		/// Teams in order of construction; SetScores matches array index i to the team at index i.
		/// </summary>
		public static List<TeamplayRewards> teams;
		public static void Initialize()
		{
			teams = new List<TeamplayRewards>();
		}
		
		public override string ToString ()
		{
			return string.Format("team={0} rank={1} kills={2} (bots={3}) players={4}/{5} {6}", teamNumber, teamRank, totalKillCount, netbotKillCount, curPlayers, maxPlayers, teamplayWinType);
		}

		public void OpponentKilled(BaseActor opponent)
		{
			// Kills of actors with team 0 or below change nothing on this team.
			if (opponent.Team > TeamNumber.UNKOWN)
			{ 
				// A kill on another team adds a point and may end the match early, because the
				// referee is asked to check with suddenDeath set to false.
				if (opponent.Team != this.teamNumber)
				{
					this.totalKillCount++;
					if (opponent != null && opponent.isNetbot)
						this.netbotKillCount ++;
					
					// the volume of kills may immediately trigger the winner decision
					// it may not be necessary to wait for the end of a round
															
					GameReferee.Instance.checkWinningConditions(this, teams, suddenDeath: false);
				}
				else
				{
					this.teamMateKillCount ++;
				}
			}			
		}

		/// <summary>
		/// Sets team scores by list position and runs the win check only when some score actually
		/// changed, or always when scores is null; e.g. given {5, 3} while the stored scores are 5
		/// and 2, only the second team changes and one check follows.
		/// </summary>
		public static void SetScores(int[] scores)
		{
			bool update = false;
			if (scores != null)
			{
				for (int i = 0; i < scores.Length; i++)
				{
					TeamplayRewards t = TeamplayRewards.teams[i];
					if (t.totalKillCount != scores[i])
					{
						t.totalKillCount = scores[i];
						update = true;
					}
				}
			}
			else
				update = true;
			if (update)
				GameReferee.Instance.checkWinningConditions (TeamplayRewards.teams);
		}

		public void GameplaySuccess()
		{
			GameReferee.Instance.checkWinningConditions (TeamplayRewards.teams);
		}

		public void AddMember(BaseActor member)
		{
			// A repeated actorId is ignored, so curPlayers, curNetBots and rank are not counted
			// twice.
			if (!members.ContainsKey(member.actorId))
			{
				members.Add (member.actorId, member);
				this.curPlayers = members.Count;
				if (member.isNetbot)
					curNetBots ++;
				// Links the member's own rewards to this team unless they already point at a team
				// with the same number.
				if (member.rewards.TeamRewards == null || member.rewards.TeamRewards.teamNumber != this.teamNumber)
				{
					member.rewards.SetTeamplayRewards(this);
				}					
				updateRank();
			}
		}

		/// <summary>
		/// Mirrors AddMember, so the player and netbot counts and the rank fall back in step.
		/// </summary>
		public void RemoveMember(BaseActor member)
		{
			if (members.ContainsKey(member.actorId))
			{
				members.Remove (member.actorId);
				this.curPlayers = members.Count;
				if (member.isNetbot)
					curNetBots --;
				updateRank();
			}
		}

		/// <summary>
		/// Plain sum, e.g. members with ranks 3 and 5 give a team rank of 8.
		/// </summary>
		private void updateRank()
		{
			this.teamRank = 0;
			foreach(BaseActor member in members.Values)
			{
				this.teamRank += member.Rank;
			}
		}
	}
}
