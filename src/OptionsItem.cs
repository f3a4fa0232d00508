/*
 * Options row that dims or brightens its title text as its selectable loses or gains selection.
 * Init caches the event handler and the two alpha values. Enter sets the normal alpha and
 * subscribes to select and deselect, and Exit unsubscribes. Init must therefore precede Enter, and
 * each Enter should be matched by an Exit.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OptionsItem : MonoBehaviour
{
    [SerializeField] private Selectable m_selectable = null;
    [SerializeField] private TextMeshProUGUI m_titleText = null;

    private UIEventHandler m_eventHandler;

    private float m_normalOpacity;
    private float m_selectedOpacity;

    public Selectable UISelectable => m_selectable;
    public TextMeshProUGUI TitleText => m_titleText;
    public UIEventHandler UIEventHandler => m_eventHandler;

    public void Init(float normalOpacity, float selectedOpacity)
    {
        m_eventHandler = m_selectable.GetComponent<UIEventHandler>();

        m_normalOpacity = normalOpacity;
        m_selectedOpacity = selectedOpacity;
    }

    public void Enter()
    {
        ChangeTitleOpacity(m_normalOpacity);

        m_eventHandler.RegisterOnSelect(OnSelect, true);
        m_eventHandler.RegisterOnDeselect(OnDeselect, true);
    }

    public void Exit()
    {
        m_eventHandler.RegisterOnSelect(OnSelect, false);
        m_eventHandler.RegisterOnDeselect(OnDeselect, false);
    }

    private void OnSelect()
    {
        ChangeTitleOpacity(m_selectedOpacity);
    }

    private void OnDeselect()
    {
        ChangeTitleOpacity(m_normalOpacity);
    }

    /// <summary>
    /// Only the alpha channel changes; the title's colour is kept.
    /// </summary>
    private void ChangeTitleOpacity(float opacity)
    {
        Color newColor = m_titleText.color;
        newColor.a = opacity;

        m_titleText.color = newColor;
    }
}
