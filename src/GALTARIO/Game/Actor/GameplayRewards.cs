/*
 * Accumulates one actor's match rewards: tech and nano points from damage and kills, kill and
 * death counts with their times, and play time measured across start and stop. GameplaySuccess
 * multiplies the totals by any pending ad bonus, freezes them and advances the games-played count
 * and its achievements. ApplyRewards then adds the points to the wallet and pilot experience and
 * saves. Damage, death and kill updates are ignored after the freeze.
 */
using System;
using GALTARIO.Common.Model;
using GALTARIO.Game.Scene;
using GALTARIO.Game.Model;
using GALTARIO.Game.Service;
using GALTARIO.Util;
using UnityEngine;

namespace GALTARIO.Game.Actor
{
    /** GameplayRewards */   
    [Serializable]
    public class GameplayRewards
	{
		 private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Points per damage and per kill: 100 damage gives 1 tech and 2 nano, and a kill gives 50
        /// tech and 150 nano. The per-game values are 0.
        /// </summary>
        public const float rewardTechPerDamage = 0.01f;
        public const float rewardTechPerKill = 50f;
        public const float rewardTechPerGame = 0;

        public const float rewardNanoPerDamage = 0.02f;
        public const float rewardNanoPerKill = 150f;
        public const float rewardNanoPerGame = 0;

        /// <summary>
        /// Extra share of the next match's rewards that the small and the big ad bonus give.
        /// </summary>
        public const float smallMultiplier = 0.5f;
        public const float bigMultiplier = 1f;
        
        /// <summary>
        /// Kept as floats so fractional damage rewards accumulate. The int properties truncate, so
        /// 1.99 reads as 1.
        /// </summary>
        [SerializeField]
        private float techRewardPoints;
        [SerializeField]
        private float nanoRewardPoints;
        
        public int TechRewardPoints { 
            get { 
                return (int)techRewardPoints; 
            } 
        }
        
        public int NanoRewardPoints {
            get { 
                return (int)nanoRewardPoints; 
            } 
        }
        
        [SerializeField]
        private int killCount;
        
        public int KillCount {
            get { 
                return killCount; 
            } 
        }
        
        /// <summary>
        /// firstKillTime and lastDeathTime are Time.time stamps. They are not serialized and stay 0
        /// until the event happens.
        /// </summary>
        private float firstKillTime;
        
        public float FirstKillTime {
            get { 
                return firstKillTime; 
            } 
        }
        
        [SerializeField]
        private int deathCount;

        public int DeathCount {
            get { 
                return deathCount; 
            } 
        }
        
        private float lastDeathTime;
        
        public float LastDeathTime {
            get { 
                return lastDeathTime; 
            } 
        }
        
        [SerializeField]
        public bool pilotLevelUp;

        private TeamplayRewards teamRewards;

        public TeamplayRewards TeamRewards {
            get {
                return teamRewards;
            }
        }

        public void SetTeamplayRewards(TeamplayRewards teamRewards)
        {
            this.teamRewards = teamRewards;
        }

        [SerializeField]
        private bool finished;
        
        public bool Finished {
            get {
                return finished;
            }
        }
        
        [SerializeField]
        private float playTime;

        /// <summary>
        /// Time.time at which the current run began, or 0 while not running.
        /// </summary>
        private float playingStarted;
        
        /// <summary>
        /// Includes the running segment: with 30 s banked and a run started at 100 s, reading this
        /// at 110 s gives 40.
        /// </summary>
        public float PlayTime {
            get {
                if (playingStarted > 0 && playingStarted < Time.time) {
                    return playTime + (Time.time - playingStarted);
                }
                return playTime;
            }
        }
        
        /// <summary>
        /// Damage is taken as a float so partial points carry over. It is ignored once finished.
        /// </summary>
        public void DamageInflicted(float amountDamage)
        {
            if (!finished) {
                techRewardPoints += amountDamage * rewardTechPerDamage;
                nanoRewardPoints += amountDamage * rewardNanoPerDamage;
            }
        }
        
        public void MeKilled()
        {
            if (!finished) {
                deathCount++;
                lastDeathTime = Time.time;
            }
        }
        
        public void OpponendKilled()
        {
            if (!finished) {
                techRewardPoints += rewardTechPerKill;
                nanoRewardPoints += rewardNanoPerKill;
                
                killCount++;
                
                // firstKillTime is stamped on the first kill only.
                if (killCount == 1) {
                    firstKillTime = Time.time;
                }
            }
        }

        /// <summary>
        /// Repeated calls while running keep the original start time. A start at Time.time 0 cannot
        /// be told apart from not running.
        /// </summary>
        public void startPlaying()
        {
            if (playingStarted == 0) {
                playingStarted = Time.time;
            }
        }
        
        /// <summary>
        /// Banks the running segment and clears the start. A stop in the same frame as the start
        /// leaves playingStarted set.
        /// </summary>
        public void stopPlaying()
        {
            if (playingStarted > 0 && playingStarted < Time.time) {
                playTime += (Time.time - playingStarted);
                playingStarted = 0;
            }
        }

        /// <summary>
        /// The first call adds any ad bonus, freezes the totals and counts one game played. Later
        /// calls only log.
        /// </summary>
        public void GameplaySuccess()
        {
            logger.Log("GameplaySuccess {0} start", this);
            if (!finished) {
                // For example, with both bonuses pending the factor is 2.5, so 40 tech becomes
                // 100.
                float bonus = takeAdBonus();
                techRewardPoints = techRewardPoints * bonus;
                nanoRewardPoints = nanoRewardPoints * bonus;
                
                finished = true;
                
                IncrementGamesPlayedAchievement();
            }

            logger.Log("GameplaySuccess {0} done", this);
        }
        
        /// <summary>
        /// An ad bonus won in the menu pays once, on the next finished match.
        /// </summary>
        private static float takeAdBonus()
        {
            PersistentGameFlagsInfo flags = Storage.GameFlags.GetInfo();
            // The bonus is 1, plus 0.5 for the small flag and 1 for the big flag; the small flag
            // alone gives 1.5. Both flags are cleared afterwards.
            float bonus = 1f + (flags.SmallBonusActive ? smallMultiplier : 0f) + (flags.BigBonusActive ? bigMultiplier : 0f);
            flags.SmallBonusActive = false;
            flags.BigBonusActive = false;
            return bonus;
        }

        /// <summary>
        /// Reads the int totals, so fractions are dropped. Tech points count both as currency and
        /// as pilot experience, and pilotLevelUp records whether the pilot levelled up.
        /// </summary>
        public void ApplyRewards()
        {
            logger.Log("ApplyRewards {0}", this);
            PilotModel pm = Storage.PlayerSelection.Pilot;

            SmartModel.AddToWallet(TechRewardPoints, NanoRewardPoints, 0);
            
            pilotLevelUp = pm.AddExperience(TechRewardPoints); 
            
            Storage.SaveGame();
        }

        private void IncrementGamesPlayedAchievement()
        {
            // Takes the stored count plus one. Reaching 1, 10, 100 or 1000 unlocks the matching
            // achievement, and below each threshold the higher tiers get one step of progress.
            // Game 5 advances tiers 2 to 4, game 50 advances tiers 3 and 4, and game 1000 or later
            // advances none.
            int gamesPlayed = Storage.GameFlags.GetInfo().GamesPlayed + 1;
            
            switch (gamesPlayed) {
            case 1:
                Game.Scene.AchievementManager.Unlock(GCAID.PLAY_GAME_1); 
                break;
            case 10:
                Game.Scene.AchievementManager.Unlock(GCAID.PLAY_GAME_2); 
                break;
            case 100:
                Game.Scene.AchievementManager.Unlock(GCAID.PLAY_GAME_3); 
                break;
            case 1000:	
                Game.Scene.AchievementManager.Unlock(GCAID.PLAY_GAME_4); 
                break;
            default:
                break;
            }
            
            if (gamesPlayed < 10) {
                Game.Scene.AchievementManager.Increment(1, 	
                                GCAID.PLAY_GAME_2, GCAID.PLAY_GAME_3, GCAID.PLAY_GAME_4);
            } else if (gamesPlayed < 100) {
                Game.Scene.AchievementManager.Increment(1, 	
                                GCAID.PLAY_GAME_3, GCAID.PLAY_GAME_4);
            } else if (gamesPlayed < 1000) {
                Game.Scene.AchievementManager.Increment(1, 	
                                                        GCAID.PLAY_GAME_4);
            }
            
            // The new count is stored and saved after the achievement calls.
            Storage.GameFlags.GetInfo().GamesPlayed = gamesPlayed;
            Storage.SaveGame();
        }
        
        /// <summary>
        /// Shows the raw float totals and only the banked play time, not a running segment.
        /// </summary>
        public override string ToString()
        {
            return string.Format("tech={0}:nano={1}:kill={2}:time={3}:fin={4}", 
                    techRewardPoints, nanoRewardPoints, killCount, playTime, finished);
        }
        
	}
}
