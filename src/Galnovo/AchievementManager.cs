using UnityEngine;
using Galnovo.Relays;

namespace Galnovo
{
    /// <summary>
    /// Platform back end for achievements; each player is told apart by its id.
    /// Base for per-platform achievement managers; Init, progress and unlock must be provided by
    /// each platform.
    /// </summary>
    public abstract class AchievementManager : Singleton<AchievementManager>
    {
        public AchievementManager()
        {
        }

        #region abstract functions

        public abstract void Init();

        public abstract void ReportProgresse(string achievementId, float progress, BasePlayerHandle.PlayerId ident);

        public abstract void UnlockAchievement(string achievementId, BasePlayerHandle.PlayerId ident);

        #endregion


        #region platformStore functions

        /// <summary>
        /// Empty by default; only platforms with a store override these.
        /// </summary>
        public virtual void UnloadAchievements()
        {
        }

        public virtual void LoadAchievements()
        {
        }

        #endregion
    }
};
