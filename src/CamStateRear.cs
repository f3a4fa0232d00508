/*
 * Sets up a rear-view camera state. Init creates a child object of the target, offset by height
 * and distance and turned to face back toward it, and points the virtual camera at it. Enter and
 * Exit show and hide the camera object. Manage keeps the state unchanged. Update reapplies the
 * offsets every frame.
 */
using Cinemachine;
using UnityEngine;

/// <summary>
/// Camera state for viewing to player from behind.
/// </summary>
public class CamStateRear : CamState
{

  public override ECamState state => ECamState.Rear;

  public override ICinemachineCamera Camera => m_camera;

  [SerializeField, Tooltip("Distance between the target and the camera in Y coordinates. Positive value = over the target.")]
  private float m_height = -0.2f;
  [Range(-20f, 20f), SerializeField, Tooltip("Determine camera rotation. If angle > 0, camera looks up. If angle < 0, camera looks down (in degrees).")]
  private float m_leanAngle = -10.0f;
  [SerializeField, Tooltip("Distance between the target and the camera in Z coordinates. Positive value = behind the target.")]
  private float m_distance = 0f;

  [SerializeField, Tooltip("Cinemachine camera for rear view. Normally, camera's Body should be set to 'Hard Lock to Target' and Aim to 'Same As Follow Target'.")]
  private CinemachineVirtualCamera m_camera;

  private Transform m_rearTarget;


  public override void Init(Transform target)
  {
    base.Init(target);
    m_Target = target;

    // Instantiate rear target
    Vector3 spawnPos = Vector3.up * m_height + Vector3.back * m_distance;
    // A 180 degree yaw faces the target. The lean angle is negated because a positive X rotation
    // pitches down in Unity.
    Quaternion spawnRot = Quaternion.Euler(-m_leanAngle, 180f, 0f);
    m_rearTarget = Instantiate(
      new GameObject("Rear Target for Camera"),
      spawnPos,
      spawnRot,
      target
    ).transform;
    m_camera.Follow = m_rearTarget;
    m_camera.LookAt = m_rearTarget;

    // Cinemachine uses the active virtual camera with the highest priority.
    m_camera.Priority = 100;

  }

  public override void Enter(Transform _Transform, Transform _Target)
  {
    base.Enter(_Transform, _Target);
    m_camera.gameObject.SetActive(true);
  }


  public override void Exit()
  {
    base.Exit();
    m_camera.gameObject.SetActive(false);
  }

  public override ECamState Manage(float dt)
  {
    // Returning its own state keeps the camera in rear view.
    return state;
  }


  // Update is called once per frame
  void Update()
  {
    // Update can run before Init has created the rear target.
    if (m_rearTarget == null) return;

    // A distance of 2 gives local Z of -2, which is behind the target.
    m_rearTarget.localPosition = new Vector3(0f, m_height, -m_distance);
    m_rearTarget.localRotation = Quaternion.Euler(-m_leanAngle, 180f, 0f);
  }
}
