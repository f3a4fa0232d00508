using UnityEngine;

/// <summary>
/// The driver's animations on the kart, played through the character's Animator.
/// </summary>
public class KartAnim : MonoBehaviour
{
    private static readonly int s_success = Animator.StringToHash("Success");

    /// <summary>
    /// Starts (or stops) the driver's cheer after an item hit its targets.
    /// </summary>
    public void LaunchSuccessAnim(bool success)
    {
        Animator animator = GetComponentInChildren<Animator>();
        if (animator != null)
        {
            animator.SetBool(s_success, success);
        }
    }
}
