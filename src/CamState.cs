using Cinemachine;
using UnityEngine;

/// <summary>
/// One way the race camera looks at its kart; CameraBase enters and leaves it.
/// </summary>
public abstract class CamState : MonoBehaviour
{
    protected Transform m_Target;

    public abstract ECamState state { get; }

    public virtual ICinemachineCamera Camera
    {
        get { return null; }
    }

    public virtual void Init(Transform target)
    {
        m_Target = target;
    }

    public virtual void Enter(Transform _Transform, Transform _Target)
    {
        m_Target = _Target;
    }

    public virtual void Exit()
    {
    }

    // The state to go on with: its own to stay.
    public abstract ECamState Manage(float dt);
}
