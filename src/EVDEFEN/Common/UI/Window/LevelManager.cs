/*
 * Keeps the current and previous level names for code such as ActivateByLevelName. They are
 * updated in Start and by LoadLevel.
 */
using System;
using EVDEFEN.Common.Game;
using UnityEngine;
using GALTARIO.Util;

namespace EVDEFEN.Common.UI.Window
{
    public class LevelManager : UnitySingleton<LevelManager>
    {
        public String PreviousLevel;
        private int count;
        public String CurrentLevel = String.Empty;

        protected override void Start()
        {
            base.Start();
            // Records the scene already loaded; PreviousLevel becomes the empty string here.
            SetCurrentLevel(Application.loadedLevelName);
        }

        void OnLevelWasLoaded(int levelIndex)
        {
            logger.Log("OnLevelWasLoaded levelIndex={0}", levelIndex);
            // Clearing the cached lookup makes the next push search this scene's Canvas again.
            ScoreFlashProxy.Reset();
        }

        public void LoadLevel(String levelName)
        {
            logger.Log("LoadLevel '{0}'", levelName);
            // Names shift before loading: being in Menu and calling LoadLevel with Town gives
            // Previous Menu and Current Town.
            SetCurrentLevel(levelName);
            Application.LoadLevel(levelName);
        }

        private void SetCurrentLevel(String levelName)
        {
            PreviousLevel = CurrentLevel;
            CurrentLevel = levelName;
            logger.Log("PreviousLevel={0} CurrentLevel={1}", PreviousLevel, CurrentLevel);
        }

    }
}
