/*
 * Android achievement manager. Its Init, progress-report and unlock overrides take their arguments
 * and return without acting on them.
 */
namespace Galnovo
{
	public class AchievementManagerAndroid : AchievementManager
	{
		public override void Init()
		{
		}

		public override void ReportProgresse(string achievementId, float progress, BasePlayerHandle.PlayerId ident)
		{
		}

		public override void UnlockAchievement(string achievementId, BasePlayerHandle.PlayerId ident)
		{
		}
	}
}
