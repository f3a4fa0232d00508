/*
 * Plugs PS4 into the AchievementManager contract with the same three overrides: Init,
 * ReportProgresse and UnlockAchievement. Every one of them throws NotImplementedException, so
 * callers on this platform get an exception.
 */
using UnityEngine;
using System;
using Sony.NP;


namespace Galnovo
{
    public class AchievementManagerPS4 : AchievementManager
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
