/*
 * Draws one input-bar entry: a glyph for a configured action, a localized caption, and a greyed
 * look when disabled. On enable it fills both and subscribes to Rewired's last-active-controller
 * and controller-connected events, so the glyph follows the device the player last used. OnDisable
 * removes both subscriptions only while Rewired is ready. UpdateTextMeshProInputIcon asks
 * ControllerGlyph for the sprite markup and shows either the joystick label or the keyboard
 * label's parent, not both.
 */
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InputBarButton : MonoBehaviour
{
  [Header("Information")]
  [SerializeField] private InputEnums.INPUT_ACTION m_action = InputEnums.INPUT_ACTION.MENU_BACK;
  [SerializeField] private int m_playerId = 0; // Always the one pressing the button
  [SerializeField] private string m_localizationKey = "MENU_INPUTBAR_BACK";
  [Header("Texts")]
  [SerializeField] private TextMeshProUGUI m_keyboardTextIcnInput = null;
  [SerializeField] private TextMeshProUGUI m_textIcnInput = null;
  [SerializeField] private TextMeshProUGUI m_textInput = null;

  private CanvasGroup m_canvasGroup = null;

  /// <summary>
  /// Replaced in Awake by the caption's authored color, so ShowNormal restores the prefab's color;
  /// yellow remains only when there is no caption.
  /// </summary>
  private Color m_defaultTextColor = Color.yellow;
  private Color m_disabledTextColor = Color.gray;

  public void ShowNormal()
  {
    // The CanvasGroup's own settings carry the disabled look, so toggling its enabled flag
    // switches it; without one, only the caption color changes.
    if (m_canvasGroup != null) { m_canvasGroup.enabled = false; }
    if (m_textInput != null) { m_textInput.color = m_defaultTextColor; }
  }

  public void ShowDisabled()
  {
    if (m_canvasGroup != null) { m_canvasGroup.enabled = true; }
    if (m_textInput != null) { m_textInput.color = m_disabledTextColor; }
  }

  public void ChangeText(string localizationKey)
  {
    // The stored key is also what the next OnEnable localizes, instead of the serialized default.
    m_localizationKey = localizationKey;
    if (m_textInput != null) { m_textInput.text = Localization.instance.Get(m_localizationKey); }
  }

  private void Awake()
  {
    m_canvasGroup = GetComponent<CanvasGroup>();
    if (m_textInput != null) { m_defaultTextColor = m_textInput.color; }
  }

  private void OnEnable()
  {
    UpdateTextMeshProInputIcon();
    if (m_textInput != null) { m_textInput.text = Localization.instance.Get(m_localizationKey); }
    ReInput.players.GetPlayer(m_playerId).controllers.AddLastActiveControllerChangedDelegate(OnLastActiveControllerChanged);
    ReInput.ControllerConnectedEvent += OnControllerConnectedEvent;
  }
  private void OnDisable()
  {
    // Skipped when Rewired is not ready, since its players cannot be queried then.
    if (ReInput.isReady)
    {
      ReInput.players.GetPlayer(m_playerId).controllers.RemoveLastActiveControllerChangedDelegate(OnLastActiveControllerChanged);
      ReInput.ControllerConnectedEvent -= OnControllerConnectedEvent;
    }
  }

  private void OnLastActiveControllerChanged(Player player, Controller controller)
  {
    // Mouse activity leaves the last keyboard or joystick glyph in place.
    if (controller is Mouse) { return; }
    UpdateTextMeshProInputIcon();
  }

  private void OnControllerConnectedEvent(ControllerStatusChangedEventArgs args)
  {
    Player player = ReInput.players.GetPlayer(m_playerId);
    // A newly connected controller is handled like a switch to that controller for this button's
    // player.
    OnLastActiveControllerChanged(player, args.controller);
  }

  private void UpdateTextMeshProInputIcon()
  {
    string text = ControllerGlyph.Instance.GetTextMeshProSprite(m_action, m_playerId, out ControllerType controllerType);
    // A blank result changes nothing, and so does any controller type other than joystick or
    // keyboard.
    if (!string.IsNullOrWhiteSpace(text))
    {
      if (controllerType == ControllerType.Joystick)
      {
        m_textIcnInput.gameObject.SetActive(true);
        m_keyboardTextIcnInput.transform.parent.gameObject.SetActive(false);
        m_textIcnInput.text = text;
      }
      else if (controllerType == ControllerType.Keyboard)
      {
        m_textIcnInput.gameObject.SetActive(false);
        m_keyboardTextIcnInput.transform.parent.gameObject.SetActive(true);
        m_keyboardTextIcnInput.text = text;
      }
    }
  }

}
