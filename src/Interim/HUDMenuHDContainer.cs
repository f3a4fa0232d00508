// Interim: the members the race flow calls, until HUDMenuHDContainer.cs comes into the build (HUD issue).
using UnityEngine;

public class HUDMenuHDContainer : MonoBehaviour
{
    public void ExitRace()
    {
        gameObject.SetActive(false);
    }
}
