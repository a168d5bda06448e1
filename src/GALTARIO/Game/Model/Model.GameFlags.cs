/*
 * Keeps per-player flags and achievement state. PersistentGameFlagsInfo is the serializable
 * snapshot, while GameFlags keeps both achievement lists as live Lists and copies them into or out
 * of that snapshot whenever Info is read or set. Claiming an achievement moves its ID from the
 * unclaimed list to the claimed list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GALTARIO.Common.Model;

namespace GALTARIO.Game.Model
{
	[Serializable]
	public class PersistentGameFlagsInfo : PersistentInfo
	{
		public string Language = "en";
		public bool TutorialDone;
		public bool TutorialComplete;
		public bool LikedOnFacebook;
		public bool LanguageSelected;

		public string[] UnclaimedAchievements;
		public string[] ClaimedAchievements;

		public int GamesPlayed;

		public long NextAdTimestamp;
		public long NextAd2Timestamp;

		public bool SmallBonusActive;
		public bool BigBonusActive;
	}

	public class GameFlags : IModel 
	{				
		public const int AdIntervalHours = 3; //hours
		public GameFlags() : this(ID.General.GameFlags) {}

		List<string> _unclaimedAchId = new List<string>();
		List<string> _claimedAchId = new List<string>();

		public GameFlags(ID id) : base(id)
		{			
			//default settings
			var info = new PersistentGameFlagsInfo();
			// The first ad is due from construction time; ad timestamps are UTC DateTime ticks.
			info.NextAdTimestamp = DateTime.UtcNow.Ticks;
			_info = info;
		}

		public override PersistentInfo Info
		{ 
			get 
			{
				// The snapshot arrays are refreshed only on each read, so later list changes
				// appear in it at the next read.
				var gameInfo = (PersistentGameFlagsInfo)base.Info;
				gameInfo.UnclaimedAchievements = _unclaimedAchId.ToArray();
				gameInfo.ClaimedAchievements = _claimedAchId.ToArray();
				return base.Info;
			}
			set 
			{ 
				// Setting replaces both lists rather than merging them; a null array leaves its
				// list empty.
				_unclaimedAchId.Clear();
				_claimedAchId.Clear();
				var newInfo = (PersistentGameFlagsInfo)value;
				if(newInfo.UnclaimedAchievements != null)
				{
					_unclaimedAchId.AddRange(newInfo.UnclaimedAchievements);
				}
				if(newInfo.ClaimedAchievements != null)
				{
					_claimedAchId.AddRange(newInfo.ClaimedAchievements);
				}
				base.Info = value;
			}
		}
	
		public PersistentGameFlagsInfo GetInfo()
		{
			return (PersistentGameFlagsInfo)Info;
		}

		public List<string> UnclaimedAchievements
		{
			get{ return _unclaimedAchId; }
		}

		public List<string> ClaimedAchievements
		{
			get{ return _claimedAchId; }
		}

		public void ClearUnclaimedAchievements()
		{
			// Walks backwards because each call removes the current element from _unclaimedAchId.
			for(int i = _unclaimedAchId.Count - 1; i >= 0; i--)
			{
				UnsetUnclaimedAchievements(_unclaimedAchId[i]);
			}
		}

		public bool UnsetUnclaimedAchievements(string id)
		{
			// Marks the ID claimed even if it was never unclaimed; the return value tells whether
			// it was.
			if(!_claimedAchId.Contains(id))
			{
				_claimedAchId.Add(id);
			}
			return _unclaimedAchId.Remove(id);
		}

		public bool SetUnclaimedAchievements(string id)
		{
			// Returns false for an ID already in either list, so a claimed ID cannot be re-added
			// as unclaimed here.
			if(!_claimedAchId.Contains(id) && !_unclaimedAchId.Contains(id))
			{
				_unclaimedAchId.Add(id);
				return true;
			}
			return false;
		}
	}
}
