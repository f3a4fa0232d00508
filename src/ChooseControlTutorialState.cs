/*
 * Tutorial step where the player picks gyroscope or touch input; either choice stores it, reports
 * success and hides this panel.
 */
using UnityEngine;

public class ChooseControlTutorialState : IGTutorialState
{
    public void Start()
    {
        DisablePanelOnTouch = false;
    }
    public void OnSelectGyro()
    {
        GameOptionManager.Instance.SetInputType(E_InputType.Gyroscopic, true);
        this.GameMode.OnSuccess();
        gameObject.SetActive(false);
    }

    public void OnSelectTouch()
    {
        GameOptionManager.Instance.SetInputType(E_InputType.Touched, true);
        this.GameMode.OnSuccess();
        gameObject.SetActive(false);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // Closing this panel always puts game time back to normal speed.
        Time.timeScale = 1;
    }
}
