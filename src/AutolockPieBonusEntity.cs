using Galnovo;

/// <summary>
/// A pie that locks on the kart ranked just ahead of its launcher and follows it. Thrown behind,
/// or by the leader, it flies straight like a pie.
/// </summary>
public class AutolockPieBonusEntity : PieBonusEntity
{
    public override void Launch(int launcherDriverId, bool behind, UnityEngine.Vector3 direction, UnityEngine.Vector3 deltaPos)
    {
        base.Launch(launcherDriverId, behind, direction, deltaPos);
        if (!behind)
        {
            int rank = Launcher.RaceStats.GetRank();
            foreach (Driver driver in Singleton<GameManager>.Instance.GameMode.Drivers.Values)
            {
                if (driver.Kart != Launcher && driver.Kart.RaceStats.GetRank() == rank - 1)
                {
                    m_target = driver.Kart;
                }
            }
        }
    }
}
