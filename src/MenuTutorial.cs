using UnityEngine;

/// <summary>
/// The tutorial menu of the earlier interface; only the kind of its pages is still used, by TutorialData.
/// </summary>
public class MenuTutorial : MonoBehaviour
{
    public enum ETutoMode
    {
        CONTROLS,
        BONUS
    }
}
