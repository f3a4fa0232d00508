/*
 * Defines a tutorial tip asset: its category, the control or bonus it covers, its localization
 * keys, and the input actions whose glyphs fill the localized text. GetTextWithTextIcons builds
 * one coloured, enlarged glyph string per action and passes them to the localized string's {0},
 * {1} and later placeholders in array order.
 */
using Rewired;
using UnityEngine;

[CreateAssetMenu(menuName = "TutorialItem")]
public class TutorialItem : ScriptableObject
{
  /// <summary>
  /// Used as a percentage in the size tag, so glyphs draw at 130% of the text size.
  /// </summary>
  private const int INPUT_SIZE_BOOST = 130;

  public enum TUTORIAL_TYPE
  {
    CONTROLS,
    BONUS,
  }
  public enum CONTROLS_TYPE
  {
    // The order should follow the Title
    STEER = 0,
    ACCELERATE = 1,
    BRAKE = 2,
    REVERSE = 3,
    DRIFT = 4,
    JUMP = 5,
    BOOST = 6,
    SUPER_BOOST = 7,
    BOOST_START = 8,
    SUPER_BOOST_START = 9,
    REAR_VIEW = 10,
  }
  public enum BONUS_TYPE
  {
    // The order should follow the Title
    LASAGNA = 0,
    PERFUME = 1,
    SPRING_FORWARD = 2,
    SPRING_BACKWARD = 3,
    PIE_FORWARD = 4,
    PIE_BACKWARD = 5,
    AUTOLOCKPIE_FORWARD = 6,
    MAGIC_WAND = 7,
    DIAMOND_FORWARD = 8,
    DIAMOND_BACKWARD = 9,
    NAP = 10,
    UFO = 11,
  }

  public TUTORIAL_TYPE tutoType = TUTORIAL_TYPE.BONUS;
  public CONTROLS_TYPE controlsType = CONTROLS_TYPE.ACCELERATE;
  /// <summary>
  /// LoadingTips uses this value as an index into UISprites.TutoBonusIcons.
  /// </summary>
  public BONUS_TYPE bonusType = BONUS_TYPE.LASAGNA;
  public string titleLocalizationKey = "";
  public string mainLocalizationKey = "";
  public InputEnums.INPUT_ACTION[] mainTextIcons = null;
  public string secondaryLocalizationKey = "";
  public InputEnums.INPUT_ACTION[] secondaryTextIcons = null;
  public Sprite[] additionalSprites = null;
  
  public static string GetTextWithTextIcons(string locKey, InputEnums.INPUT_ACTION[] spriteAssets)
  {
    string htmlColor = "#" + ColorUtility.ToHtmlStringRGB(UIColors.SinglePlayer);
    // An empty action array formats the localized text with no arguments.
    string[] args = new string[spriteAssets.Length];
    for (int idxAction = 0; idxAction < args.Length; idxAction++)
    {
      args[idxAction] = "<size=" + INPUT_SIZE_BOOST + "%><color=" + htmlColor + ">";
      // Glyphs are looked up for player 0, and the returned controller type is discarded.
      args[idxAction] += ControllerGlyph.Instance.GetTextMeshProSprite(spriteAssets[idxAction], 0, out ControllerType _);
      args[idxAction] += "</color></size>";
    }
    // Example: with two actions, {0} and {1} receive the first and second glyph; a placeholder
    // past the array length makes string.Format throw.
    return string.Format(Localization.instance.Get(locKey), args);
  }
}
