using Galnovo;
using UnityEngine;

/// <summary>
/// The player's options.
/// </summary>
public class GameOptionManager : Singleton<GameOptionManager>
{
    private const string INPUT_TYPE_KEY = "InputType";

    /// <summary>
    /// The languages of the game, in the order of the localisation files.
    /// </summary>
    public enum ELangID
    {
        English,
        French,
        German,
        Italian,
        Spanish
    }

    /// <summary>
    /// How a touch device steers; the player's last saved choice.
    /// </summary>
    public E_InputType InputType { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        InputType = (E_InputType)PlayerPrefs.GetInt(INPUT_TYPE_KEY, (int)E_InputType.Gyroscopic);
    }

    /// <summary>
    /// A choice of the player is saved; a step that only tries a way of steering is not.
    /// </summary>
    public void SetInputType(E_InputType inputType, bool save)
    {
        InputType = inputType;
        if (save)
        {
            PlayerPrefs.SetInt(INPUT_TYPE_KEY, (int)inputType);
            PlayerPrefs.Save();
        }
    }
}
