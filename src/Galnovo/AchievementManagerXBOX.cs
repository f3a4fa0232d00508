/*
 * Init, ReportProgresse and UnlockAchievement each throw NotImplementedException as soon as they
 * are called. Any code that reaches these AchievementManager overrides gets the exception instead
 * of a reported achievement.
 */
using System;

namespace Galnovo
{
    public class AchievementManagerXBOX : AchievementManager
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
}
