/// <summary>
/// Tutorial step that sets touch input (second flag false) when shown and plays ControlsAnim while
/// active if assigned, stopping it before the base disable logic.
/// </summary>
public class DirecTactTutorialState : IGTutorialState
{
    public UnityEngine.Animation ControlsAnim;


    public override void OnEnable()
    {
        GameOptionManager.Instance.SetInputType(E_InputType.Touched,false);
        base.OnEnable();
        
        if (ControlsAnim != null)
        {
            ControlsAnim.Play();
        }
    }
    public override void OnDisable()
    {
        if (ControlsAnim != null)
        {
            ControlsAnim.Stop();
        }

        base.OnDisable();
    }

}
