/*
 * Delegate types for a plain callback, an error callback, a sync load, a sync conflict handler
 * that returns an object given local and remote values, a loaded achievement list, and an
 * achievement id.
 */
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using GALTARIO.Common.Service.Achievement;

namespace GALTARIO.Common.Service.TG
{
    public delegate void ServiceCallback();
    public delegate void ServiceCallbackError(string error);
    public delegate void SyncLoadCallback(object obj);
    public delegate object SyncConflictCallback(object local, object remote);
    public delegate void AchievementLoaded(List<IAchievement> ach);
    public delegate void AchievementCallback(string id);
}
