/*
 * Holds a per-track table of time-trial configurations and looks one up from a level name.
 */
using Galnovo;
using System;
using UnityEngine;

public class TimeTrialConfigsContainer : Galnovo.Singleton<TimeTrialConfigsContainer>
{
  [Serializable]
  public class TimeTrialDatas : EnumArray<TrackId, TimeTrialConfig> { }

  [SerializeField] private TimeTrialDatas m_timeTrialConfigs = null;

  public static TimeTrialDatas TimeTrialDatasContainer { get { return Instance.m_timeTrialConfigs; } }

  public static TimeTrialConfig GetTimeToBeatFromTrack(string level)
  {
    TrackId trackId = GameConfigurator.ToTrackEnum(level);
    // A track whose index is beyond the table gets null; for example, with 5 entries, index 5 or
    // higher returns null.
    if ((int)trackId < Instance.m_timeTrialConfigs.Length)
    {
      return Instance.m_timeTrialConfigs[(int)trackId];
    }
    return null;
  }

}
