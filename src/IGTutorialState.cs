using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A step of the in-race tutorial: its panel is shown while the step is enabled. A panel that the
/// player may close is done when they press submit; the others wait for their own success.
/// </summary>
public class IGTutorialState : MonoBehaviour
{
    public ETutorialState ENextState = ETutorialState.End;
    public bool DisablePanelOnTouch = true;

    public TutorialGameMode GameMode { get; set; }

    public virtual ETutorialState NextState
    {
        get { return ENextState; }
    }

    public virtual void OnEnable()
    {
        GkInputModule.Instance.SubmitAction += OnSubmitAction;
    }

    public virtual void OnDisable()
    {
        GkInputModule.Instance.SubmitAction -= OnSubmitAction;
    }

    private void OnSubmitAction(int playerId, BaseEventData eventData)
    {
        if (DisablePanelOnTouch)
        {
            GameMode.OnSuccess();
        }
    }
}
