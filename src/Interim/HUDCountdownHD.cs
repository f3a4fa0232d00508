// Interim: the members the race flow calls, until HUDCountdownHD.cs comes into the build (HUD issue).
using UnityEngine;
using UnityEngine.Events;

public class HUDCountdownHD : MonoBehaviour
{
    public UnityEvent OnFinishCountdown = new UnityEvent();

    public int Counter { get; private set; } = 4;

    public float RealTimer { get; set; }

    // The "go" of the countdown (0) ends it.
    public void SetCountdown(int counter)
    {
        Counter = counter;
        if (counter == 0)
        {
            OnFinishCountdown.Invoke();
        }
    }
}
