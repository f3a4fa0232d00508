using UnityEngine;

/// <summary>
/// A kart's engine sound and its driver's voice.
/// </summary>
public class KartSound : MonoBehaviour
{
    public bool IsMotorSoundOn { get; private set; }

    public bool AreVoicesOn { get; private set; }

    public void StartMotorSound()
    {
        IsMotorSoundOn = true;
    }

    public void StartVoices()
    {
        AreVoicesOn = true;
    }
}
