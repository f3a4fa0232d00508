/*
 * Modal popup whose layout, title and available inputs are chosen by POPUP_TYPE when Open is
 * called. It closes on validate or cancel input, when an optional external Relay fires, or when a
 * TIMER popup's countdown runs out. Each of these paths goes through Close, which plays the out
 * animation if the in animation has finished and otherwise calls the manager callback straight
 * away. PopupHDAnim relays animation-end events back here, and the manager callback receives the
 * popup once it is done. Popups compare by canvas sorting order.
 */
using Galnovo;
using Galnovo.Relays;
using System;
using TMPro;
using UnityEngine;

public class PopupHD : MonoBehaviour, IComparable<PopupHD>
{
    [Serializable]
    private class InputArray : EnumArray<INPUT_TYPE, GameObject>
    { }

    public enum CLOSE_REASON
    {
        EVENT,
        VALIDATE,
        CANCEL,
        TIMER,
        OTHER1,//Use this value for custom close reason on specific popup type
        OTHER2
    }

    private enum INPUT_TYPE
    {
        VALIDATE,
        CANCEL,
        /// <summary>
        /// Activated for WARNING_NO_INPUT. While it is active, OnSubmitAction does nothing.
        /// </summary>
        FAKE_VALIDATE
    }

    public enum POPUP_PRIORITY
    {
        NORMAL,
        NETWORK,
        CONTROLLER
    }

    public enum POPUP_TYPE
    {
        LOADING,
        CANCELABLE_LOADING,
        INFORMATION,
        WARNING,
        ERROR,
        YES_NO_QUESTION,
        WARNING_NO_INPUT,
        TIMER
    }

    [SerializeField] private TextMeshProUGUI m_textTitle = null;
    [SerializeField] private InputArray m_inputs = null;

    [Header("Popup type")]
    [SerializeField] private TextMeshProUGUI m_textContent = null;
    [SerializeField] private GameObject m_loadingContent = null;
    [SerializeField] private GameObject m_errorContent = null;
    [SerializeField] private TextMeshProUGUI m_errorTextContent = null;

    [Header("Anim")]
    [SerializeField] private PopupHDAnim m_popupAnim = null;

    private Canvas m_canvas;
    private POPUP_TYPE m_type;
    /// <summary>
    /// Close callbacks are added with AddOnce and dispatched with the close reason.
    /// </summary>
    private Relay<CLOSE_REASON> m_onClose { get; set; } = new Relay<CLOSE_REASON>();
    private Relay m_closeEvent;
    private Action<PopupHD> m_managerCloseCallback;
    /// <summary>
    /// Decides whether Close plays the out animation or goes straight to the manager callback.
    /// </summary>
    private bool m_animInFinished = false;
    private float m_timer = 0;
    private bool m_closed = false;

    /// <summary>
    /// additionalData is read only for TIMER popups, as the countdown length in seconds.
    /// </summary>
    public void Open(string content, POPUP_TYPE type, Relay closeEvent, Action<CLOSE_REASON> closeCallback, float additionalData)
    {
        m_animInFinished = false;
        m_closed = false;

        ApplyPopupType(type, content, additionalData);

        // The content text is written to both text fields; which one shows depends on the content
        // object ApplyPopupType activated.
        m_textContent.text = content;
        m_errorTextContent.text = content;
        m_closeEvent = closeEvent;
        // Subscribes once to the external event. Close removes this again, so a popup closed some
        // other way does not react to the event later.
        m_closeEvent?.AddOnce(CloseEvent);

        if (closeCallback != null)
        {
            m_onClose.AddOnce(closeCallback);
        }

        gameObject.SetActive(true);
    }

    /// <summary>
    /// m_canvas is fetched in Awake, so this call needs the popup to have been awakened.
    /// </summary>
    public void SetCanvasData(Camera cam, int sortingOrder)
    {
        m_canvas.worldCamera = cam;
        m_canvas.planeDistance = 0;
        m_canvas.sortingOrder = sortingOrder;
    }

    public void AddManagerCallback(Action<PopupHD> closeCallback)
    {
        m_managerCloseCallback = closeCallback;
    }

    public void OnFinishInAnim()
    {
        m_animInFinished = true;
    }

    public void OnFinishOutAnim()
    {
        // Hands the popup back to its manager, which requires AddManagerCallback to have been
        // called first.
        m_managerCloseCallback(this);
    }

    public void OnSubmitAction()
    {
        // Ignored unless the validate input is shown and the fake validate input is not.
        if (!IsInputTypeActive(INPUT_TYPE.VALIDATE) || IsInputTypeActive(INPUT_TYPE.FAKE_VALIDATE)) return;

        Close(CLOSE_REASON.VALIDATE);
    }

    public void OnCancelAction()
    {
        if (!IsInputTypeActive(INPUT_TYPE.CANCEL)) return;

        Close(CLOSE_REASON.CANCEL);
    }

    public int CompareTo(PopupHD other)
    {
        // A higher sorting order sorts later.
        return m_canvas.sortingOrder.CompareTo(other.m_canvas.sortingOrder);
    }

    private void Awake()
    {
        m_canvas = GetComponent<Canvas>();
    }

    private void Update()
    {
        // The countdown runs only for TIMER popups that are still open. For example, opened with
        // 3, the text reads 2.98 after one 20 ms frame, and the popup closes with TIMER once the
        // value reaches zero.
        if(m_type == POPUP_TYPE.TIMER && !m_closed)
        {
            m_timer -= Time.deltaTime;
            if (m_timer <= 0)
            {
                Close(CLOSE_REASON.TIMER);
            }
            else
            {
                m_textContent.text = m_timer.ToString("0.00");
            }
        }
    }

    private void CloseEvent()
    {
        Close(CLOSE_REASON.EVENT);
    }

    private void Close(CLOSE_REASON reason)
    {
        // Marked closed first so that Update stops the countdown.
        m_closed = true;
        // If the in animation has not finished, the out animation is skipped and the manager is
        // notified immediately.
        if (m_animInFinished)
        {
            m_popupAnim.PlayOutAnim();
        }
        else
        {
            OnFinishOutAnim();
        }

        m_closeEvent?.RemoveOnce(CloseEvent);
        // Listeners added with AddOnce receive the reason here.
        m_onClose.Dispatch(reason);
    }

    private void ApplyPopupType(POPUP_TYPE type, string content, float additionalData)
    {
        DeactivateAllContents();
        DeactivateAllInputTypes();

        m_type = type;

        switch (m_type)
        {
            case POPUP_TYPE.LOADING:
                m_textTitle.text = Localization.instance.Get("POPUP_LOADING");
                m_loadingContent.SetActive(true);
                break;

            case POPUP_TYPE.CANCELABLE_LOADING:
                m_textTitle.text = Localization.instance.Get("POPUP_CANCELABLE_LOADING");
                m_loadingContent.SetActive(true);
                ActivateInputType(INPUT_TYPE.CANCEL);
                break;

            case POPUP_TYPE.INFORMATION:
                m_textTitle.text = Localization.instance.Get("POPUP_INFORMATION");
                m_textContent.gameObject.SetActive(true);
                ActivateInputType(INPUT_TYPE.VALIDATE);
                break;

            case POPUP_TYPE.WARNING:
                m_textTitle.text = Localization.instance.Get("POPUP_WARNING");
                m_textContent.gameObject.SetActive(true);
                ActivateInputType(INPUT_TYPE.VALIDATE);
                break;

            case POPUP_TYPE.ERROR:
                m_textTitle.text = Localization.instance.Get("POPUP_ERROR");
                m_errorContent.SetActive(true);
                ActivateInputType(INPUT_TYPE.VALIDATE);
                break;

            case POPUP_TYPE.YES_NO_QUESTION:
                m_textTitle.text = Localization.instance.Get("POPUP_YES_NO_QUESTION");
                m_textContent.gameObject.SetActive(true);
                ActivateInputType(INPUT_TYPE.VALIDATE);
                ActivateInputType(INPUT_TYPE.CANCEL);
                break;

            case POPUP_TYPE.WARNING_NO_INPUT:
                m_textTitle.text = Localization.instance.Get("POPUP_WARNING");
                m_textContent.gameObject.SetActive(true);
                ActivateInputType(INPUT_TYPE.FAKE_VALIDATE);
                break;
            case POPUP_TYPE.TIMER:
                m_textTitle.text = Localization.instance.Get("POPUP_TIMER");
                m_textContent.gameObject.SetActive(true);
                ActivateInputType(INPUT_TYPE.CANCEL);
                m_timer = additionalData;
                break;
        }

        // Non-empty content becomes the title when neither the text nor the error content is
        // active (the loading types), or for TIMER popups, whose content area Update uses for the
        // countdown.
        if(!string.IsNullOrEmpty(content))
        {
            if((!m_textContent.gameObject.activeSelf && !m_errorContent.gameObject.activeSelf) || type == POPUP_TYPE.TIMER)
            {
                m_textTitle.text = content;
            }
        }
    }

    private void DeactivateAllContents()
    {
        m_textContent.gameObject.SetActive(false);
        m_loadingContent.SetActive(false);
        m_errorContent.SetActive(false);
    }

    private void DeactivateAllInputTypes()
    {
        // All inputs are hidden first so each type shows only the inputs it activates.
        for (int i = 0; i < m_inputs.RawArray.Length; i++)
        {
            m_inputs.RawArray[i].SetActive(false);
        }
    }

    private void ActivateInputType(INPUT_TYPE type)
    {
        m_inputs[(int)type].SetActive(true);
    }

    private bool IsInputTypeActive(INPUT_TYPE type)
    {
        return m_inputs[(int)type].activeSelf;
    }
}
