/*
 * Achievement contract: show the platform UI, set or increment progress, reveal or unlock by
 * string id, and read achievements as Unity IAchievement objects.
 */
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace GALTARIO.Common.Service.Achievement
{
    public interface IAchievementService
    {
        void ShowUI();
        void SetProgress(string id, double progress);
        void Increment(string id, int amount);
        void Reveal(string id);
        void Unlock(string id);
        List<IAchievement> GetAchievements();
        IAchievement GetAchievement(string id);
    }
}
