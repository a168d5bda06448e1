/*
 * Keeps the per-match state of the loaded scene: its LevelModel, the room settings in force, the
 * GameplayModel prefab chosen for that level and room type, and the match clock. Start applies the
 * stored Room1 settings. setRoomSettings resolves the level and, when the room type changes, loads
 * a settings prefab through a four-step name fallback. Team colours, the netbot damage modifier
 * and win decisions all read that model and room, and a sudden-death win closes the room one frame
 * later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GALTARIO.Common.Model;
using GALTARIO.Common.Unity;
using GALTARIO.Game.Actor;
using GALTARIO.Game.Model;
using GALTARIO.Game.Service.PhotonPUN;
using GALTARIO.Util;
using UnityEngine;

namespace GALTARIO.Game.Scene
{
    /// <summary>
    /// Simple class to place some global stuff
    /// </summary>

    public class GameReferee : UnitySingleton<GameReferee>
    {
        static GALTARIO.Util.Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Resource folder that settings prefabs are loaded from; defaultSettingsName is the
        /// fallback when no prefab exists for the scene.
        /// </summary>
        private const string prefix = "Game/Settings";
        private const string defaultSettingsName = "default";

        [Header("Configuration")]
        public string _levelName;
        public LevelModel _levelModel;
        public ID _levelModelId;

        [Header("Settings")]
        public RoomSettings _room;
        public GameplayModel gameplayModel;

        [Header("Live data")]
        public int matchTimerSec;
        public float matchStartTime;
        public string _prefabName;

        public override string ToString()
        {
            return string.Format("level={0} room={1} timer={2}", _levelModelId, _room.roomType, matchTimerSec);
        }


        /// <summary>
        /// The referee takes the room settings of the match when the level starts.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            // The stored config's Room1 is applied when the level starts, and this call also
            // performs the first gameplay model load whenever gameplayModel is still null.
            setRoomSettings(Storage.GameConfig.Room1);
        }

        //
        // Compile from settings
        //

        public void setRoomSettings(RoomSettings roomSettings)
        {
            // The level is re-resolved from the loaded scene on every call; loadLevelModel throws
            // NotSupportedException if no LevelModel has that scene name.
            this._levelName = Application.loadedLevelName;
            this._levelModel = loadLevelModel(this._levelName);
            this._levelModelId = this._levelModel.Id;

            logger.Log("setPhotonRoom {0} photonRoomType={1}", this, roomSettings.roomType);
            // The old room type is read before _room is replaced, so the reload happens only when
            // the type changes or no gameplay model exists yet.
            PhotonRoom oldRoomType = this._room.roomType;
            this._room = roomSettings;
            if (oldRoomType != roomSettings.roomType || gameplayModel == null)
            {
                GameplayModel oldm = gameplayModel;
                gameplayModel = loadGameplayModel(_levelModel, _room.roomType, out _prefabName);
                // If no prefab was found, or the prefab carried no GameplayModel, an empty
                // component is added to the referee, and every value stays at its default.
                if (gameplayModel == null)
                {
                    gameplayModel = gameObject.AddComponent<GameplayModel>();
                }
                // The previous component is destroyed only after its replacement exists, so
                // gameplayModel never holds a destroyed reference.
                if (oldm != null)
                {
                    Destroy(oldm);
                }
                gameplayModel.transform.SetParent(gameObject.transform);
            }
        }

        //
        // Gameplay
        //

        public float getNetbotWeaponDamageModifier()
        {
            return this.gameplayModel.NetbotWeaponDamageModifier;
        }

        public TeamColors GetTeamColors(BaseActor actor)
        {
            return this.GetTeamColors(actor.Team);
        }

        /// <summary>
        /// Colours are relative to the viewer. Example: with the local player on team 2, teamNumber
        /// 2 gives index 0 and teamNumber 3 gives index 1.
        /// </summary>
        public TeamColors GetTeamColors(int teamNumber)
        {
            BaseActor alpha = RoomManager.getRoomManager().GetLocalPlayer();
            bool areTeamMates = alpha.Team == teamNumber;
            return gameplayModel.GetTeamColors(areTeamMates ? 0 : 1);
        }

        /// <summary>
        /// While time remains, or when suddenDeath is false, the decision falls to the kill-count
        /// overload, which does not close the room.
        /// </summary>
        public void checkWinningConditions(TeamplayRewards team, List<TeamplayRewards> allTeams, bool suddenDeath = true)
        {
            // getMatchTimerRemainingTime also returns 0 when the room has no match timer, so in
            // that case sudden death always declares the given team the winner.
            if (suddenDeath && getMatchTimerRemainingTime() == 0)
            {
                logger.Log("checkWinningConditions {0} suddenDeath={1} teams={2} team={3}", this, suddenDeath, allTeams.Count, team);
                team.WinType = TeamplayWinType.Win;
                for (int i = 0; i < allTeams.Count; i++)
                {
                    if (allTeams[i].Team != team.Team)
                    {
                        allTeams[i].WinType = TeamplayWinType.Loose;
                    }
                }
                StartCoroutine(gameOver());
            }
            else
                checkWinningConditions(allTeams);
        }
        /// <summary>
        /// Decides by TotalKillCount alone. Example: kills of 5, 3 and 5 give a maxKills of 5
        /// shared by two teams, so those two draw and the third loses; kills of 4 and 2 give a
        /// single winner. If several teams all have 0 kills, they all draw, and an empty list
        /// changes nothing.
        /// </summary>
        public void checkWinningConditions(List<TeamplayRewards> allTeams)
        {
            logger.Log("checkWinningConditions {0} teams={1}", this, allTeams.Count);

            // find the winning team
            int maxKills = 0;
            for (int i = 0; i < allTeams.Count; i++)
            {
                if (allTeams[i].TotalKillCount > maxKills)
                    maxKills = allTeams[i].TotalKillCount;
            }

            int killCount = 0;
            TeamplayRewards w = null;
            for (int i = 0; i < allTeams.Count; i++)
            {
                if (allTeams[i].TotalKillCount == maxKills)
                {
                    killCount += 1;
                    w = allTeams[i];
                }
            }

            // assign
            if (killCount == 1)
            {
                w.WinType = TeamplayWinType.Win;
                for (int i = 0; i < allTeams.Count; i++)
                {
                    if (allTeams[i].Team != w.Team)
                    {
                        allTeams[i].WinType = TeamplayWinType.Loose;
                    }
                }
            }
            else
            {
                for (int i = 0; i < allTeams.Count; i++)
                {
                    if (allTeams[i].TotalKillCount == maxKills)
                    {
                        allTeams[i].WinType = TeamplayWinType.Draw;
                    }
                    else
                    {
                        allTeams[i].WinType = TeamplayWinType.Loose;
                    }
                }
            }
        }

        private IEnumerator gameOver()
        {
            // Waits one frame, so CloseRoom runs on the next frame rather than inside
            // checkWinningConditions.
            yield return null;
            RoomManager.getRoomManager().CloseRoom();
        }


        //
        // Match theatrics
        //

        public void startMatchTimer(float elapsedTime)
        {
            // The start time is back-dated by elapsedTime. Example: Time.time 100 and elapsedTime
            // 30 give a matchStartTime of 70, so at Time.time 130 updateMatchTimer yields 60 whole
            // seconds.
            matchTimerSec = (int)elapsedTime;
            matchStartTime = Time.time - elapsedTime;
            logger.Log("startMatchTimer {0} elapsedTime={1}", this, elapsedTime);
        }

        public void updateMatchTimer()
        {
            if (_room.useMatchTimer)
            {
                matchTimerSec = (int)(Time.time - matchStartTime);
            }
        }

        public int getMatchTimerRemainingTime()
        {
            // The result is never negative: a 300-second room limit with 120 seconds elapsed gives
            // 180, and 300 or more seconds elapsed gives 0.
            if (_room.useMatchTimer && _room.matchTimerSec > matchTimerSec)
            {
                return _room.matchTimerSec - matchTimerSec;
            }
            return 0;
        }


        //
        // Loading configuration
        //

        static LevelModel loadLevelModel(string levelName)
        {
            ModelCollection lms = Storage.Instance.GetCollection(ModelCollectionType.LEVEL);
            // Linear scan of the LEVEL collection: models of other types are skipped, and the
            // first LevelModel whose LevelName equals the scene name wins.
            foreach (IModel m in lms.GetModels())
            {
                LevelModel lm = m as LevelModel;
                if (lm != null && lm.LevelName == levelName)
                {
                    return lm;
                }
            }
            throw new NotSupportedException("level model");
        }

        static GameplayModel loadGameplayModel(LevelModel levelModel, PhotonRoom photonRoomType, out string prefabName)
        {
            logger.Log("loadGameplayModel levelModel={0} photonRoomType={1}", levelModel, photonRoomType);

            // empty collects the paths that were tried, for the failure log, and only when logging
            // is enabled.
            string empty = string.Empty;

            // Four paths are tried from most to least specific. Example for scene Arena and room
            // type R: Game/Settings/Arena_R, Game/Settings/Arena, Game/Settings/default_R, then
            // Game/Settings/default.
            string prefab = string.Format("{0}/{1}_{2}", prefix, levelModel.UnitySceneName, photonRoomType);
            GameObject pod = ResourceLoader.Load<GameObject>(prefab);
            if (pod == null)
            {
                if (logger.LogEnabled)
                    empty = string.Format("{0} '{1}'", empty, prefab);


                prefab = string.Format("{0}/{1}", prefix, levelModel.UnitySceneName);
                pod = ResourceLoader.Load<GameObject>(prefab);
                if (pod == null)
                {
                    if (logger.LogEnabled)
                        empty = string.Format("{0} {1}", empty, prefab);


                    prefab = string.Format("{0}/{1}_{2}", prefix, defaultSettingsName, photonRoomType);
                    pod = ResourceLoader.Load<GameObject>(prefab);
                    if (pod == null)
                    {
                        if (logger.LogEnabled)
                            empty = string.Format("{0} {1}", empty, prefab);

                        prefab = string.Format("{0}/{1}", prefix, defaultSettingsName);
                        pod = ResourceLoader.Load<GameObject>(prefab);
                        if (pod == null && logger.LogEnabled)
                            empty = string.Format("{0} {1}", empty, prefab);
                    }
                }
            }

            if (pod != null)
            {
                GameObject itemRoot = ObjectManager.GetRootObject("ObjectManager");
                // The prefab is instantiated under the ObjectManager root; if it lacks a
                // GameplayModel, p is null and setRoomSettings adds an empty one. prefabName
                // reports the path that loaded.
                GameObject found = ObjectManager.Instantiate(itemRoot, pod);
                GameplayModel p = found.GetComponent<GameplayModel>();
                if (logger.LogEnabled) logger.Log("loadGameplayModel={0}", found.name);
                prefabName = prefab;
                return p;
            }

            if (logger.LogEnabled) logger.Log("loadGameplayModel FAILED for: {0}", empty);
            prefabName = null; return null;
        }


    }
}
