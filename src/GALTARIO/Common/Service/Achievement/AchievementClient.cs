/*
 * Defines what a concrete achievement backend must supply: listing and finding achievements,
 * reporting progress by id, revealing, unlocking and showing its UI. Results come back through the
 * public callback fields, which callers assign directly and which stay null until set.
 */
using GALTARIO.Common.Service.TG; // legacy callback support

using UnityEngine.SocialPlatforms;

using System.Collections.Generic;

namespace GALTARIO.Common.Service.Achievement
    {
    public abstract class AchievementClient : TGServiceBase
        {
        public AchievementLoaded    OnAchievementsLoad;
        public AchievementCallback  OnProgressSuccess;
        public AchievementCallback  OnProgressError;
        public AchievementCallback  OnUnlock;
        public AchievementCallback  OnReveal;

        public abstract List< IAchievement > GetAchievements();
        public abstract IAchievement GetAchievement( string id );
        public abstract void SetProgress( string id, double progress );
        public abstract void Increment( string id, int amount );
        public abstract void Reveal( string id );
        public abstract void Unlock( string id );
        public abstract void ShowUI();
        }
    }
