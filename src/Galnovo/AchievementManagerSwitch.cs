/*
 * Overrides the Init, ReportProgresse and UnlockAchievement methods of AchievementManager so that
 * each throws NotImplementedException on entry. No progress or unlock is sent, and the exception
 * reaches the caller.
 */
using System;

namespace Galnovo
{
    public class AchievementManagerSwitch : AchievementManager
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
