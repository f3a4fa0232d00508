/*
 * Plugs iOS into the AchievementManager contract by overriding Init, ReportProgresse and
 * UnlockAchievement. Each override throws NotImplementedException, so every call on this platform
 * raises an exception in the caller.
 */
using UnityEngine;
using System;


namespace Galnovo
{
    public class AchievementManagerIOS : AchievementManager
    {
        public override void Init()
        {
            throw new NotImplementedException();
        }

        public override void ReportProgresse(string achievementId, float progress, BasePlayerHandle.PlayerId ident)
        {
            throw new NotImplementedException();
        }

        public override void UnlockAchievement(string achievementId, BasePlayerHandle.PlayerId ident)
        {
            throw new NotImplementedException();
        }
    }
};
