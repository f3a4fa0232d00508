/*
 * Shows local player 0's nickname in a label and hides the root image when that nickname is empty
 * or whitespace. While enabled it listens to the input module's secondary action. The submit path
 * writes an edited name into player 0's handle and the save data, then shows the label, hides the
 * input field and reselects the stored selection.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DisplayNickname : MonoBehaviour
{
  [SerializeField] private GameObject m_rootImage = null;
  [SerializeField] private TextMeshProUGUI m_nickNameLabel = null;
  [SerializeField] private TMP_InputField m_nickNameInputField = null;

  // To ignore the CHANGE profile thing
  [SerializeField] private GameObject[] m_computerSpecificDisplay = null;

  private Selectable m_oldSelection = null;
  private bool m_changingNickName = false;

  /// <summary>
  /// Runs once per component lifetime, so these objects stay hidden across later disable and enable
  /// cycles.
  /// </summary>
  private void Awake() { HideComputerSpecificDisplay(); }

  private void HideComputerSpecificDisplay()
  {
    for (int gameObjIdx = 0; gameObjIdx < m_computerSpecificDisplay.Length; gameObjIdx++)
    {
      m_computerSpecificDisplay[gameObjIdx].SetActive(false);
    }
  }

  private void OnEnable()
  {
    GkInputModule.Instance.SecondaryAction += OnSecondary;

    // Refreshed on every enable, so a name changed elsewhere appears the next time this display is
    // enabled.
    m_nickNameLabel.text = GameConfigurator.Instance.GetPlayerConfig(0).PlayerHandle.Nickname;
    // An empty or whitespace-only nickname hides the whole root image.
    m_rootImage.SetActive(!string.IsNullOrWhiteSpace(m_nickNameLabel.text));
  }

  private void OnDisable()
  {
    // Mirrors the subscription in OnEnable, so re-enabling never adds the handler twice.
    GkInputModule.Instance.SecondaryAction -= OnSecondary;
  }

  private void OnSecondary(int playerId, BaseEventData eventData)
  {
    _ = MenuManager.CurrentPage;
  }

  private void OnFinishEditingName(int playerId, BaseEventData eventData)
  {
    // Only player 0 can end the edit; other players' submit or cancel presses are ignored.
    if (playerId == 0) { SubmitNickNameInputField(); }
  }

  private void SubmitNickNameInputField()
  {
    // Nothing is committed unless an edit is in progress and the field holds text; an empty field
    // keeps the selection on the input field.
    if (!m_changingNickName || m_nickNameInputField.text == "")
    {
      if (m_nickNameInputField.text == "") { GkEventSystem.Current.SelectButton(m_nickNameInputField); }
      return;
    }

    // Both edit-ending handlers are dropped and move navigation is unlocked before the name is
    // applied.
    GkInputModule.Instance.CancelAction -= OnFinishEditingName;
    GkInputModule.Instance.SubmitAction -= OnFinishEditingName;
    GkEventSystem.Current.LockAllMoveInputs(false);

    string newNickName = m_nickNameInputField.text;
    GameConfigurator.Instance.GetPlayerConfig(0).PlayerHandle.SetNickName(newNickName);
    GameSaveManager.Instance.SetPseudo(newNickName);

    m_nickNameLabel.text = newNickName;
    m_nickNameLabel.gameObject.SetActive(true);
    m_nickNameInputField.gameObject.SetActive(false);
    GkEventSystem.Current.SelectButton(m_oldSelection);

    m_changingNickName = false;
  }
}
