/*
 * Shows a countdown in an info box, either set by the caller or polled every frame from the
 * network manager's timer once that timer reaches 15 seconds or less.
 */
using System.Collections;
using UnityEngine;

public class TimerDisplay : MonoBehaviour
{
  private const float START_DISPLAY_TIMER = 15; // Seconds
  private const float MONOSPACE_SIZE = 0.55f;

  [SerializeField] private InfoBox m_infoBox = null;

  private Coroutine m_networkTimerCo = null;

  public void StartNetworkDisplay()
  {
    // Any running poll is stopped first, so only one loop updates the box.
    if (m_networkTimerCo != null) { StopCoroutine(m_networkTimerCo); }
    m_networkTimerCo = StartCoroutine(NetworkTimer());
  }
  public void StopNetworkDisplay()
  {
    if (m_networkTimerCo != null)
    {
      StopCoroutine(m_networkTimerCo);
      m_networkTimerCo = null;
    }
    m_infoBox.SetText("");
  }

  public void UpdateCustomTimer(float seconds)
  {
    // The "0" format rounds to whole seconds, so 0.4 gives "0" and clears the box, while 0.6 shows
    // "1".
    string seconsDisplay = seconds.ToString("0");
    if (seconsDisplay != "0") { m_infoBox.SetMonospaceText(seconsDisplay, MONOSPACE_SIZE); }
    else { m_infoBox.SetText(""); }
  }

  private IEnumerator NetworkTimer()
  {
    m_infoBox.SetText("");
    while (true)
    {
      yield return null;
      // Above the threshold the box keeps its content, which is cleared when the loop starts.
      if (GkNetMgr.Instance.Timer <= START_DISPLAY_TIMER) { UpdateCustomTimer(GkNetMgr.Instance.Timer); }
    }
  }

}
