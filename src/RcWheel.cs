/*
 * Wraps a WheelCollider and its visual mesh, giving queries for wheel position, speed and side,
 * plus setters for velocity. Collider and Mesh are plain properties that must be assigned before
 * any method runs. UpdateWorldPose copies the collider's simulated pose onto the mesh and onto the
 * stored pose properties.
 */
using UnityEngine;

public class RcWheel : MonoBehaviour
{
    public WheelCollider Collider { get; set; }
    public Transform Mesh { get; set; }

    public Vector3 WorldPosition { get; set; }
    public Quaternion WorldRotation { get; set; }

    public int GroundSurface { get; set; }
    public Vector3 GroundNormal { get; set; }

    public float HandBrake { get; set; }

    public void UpdateWorldPose()
    {
        Vector3 rigidBodyPosition;
        Quaternion rigidBodyRotation;

        Collider.GetWorldPose(out rigidBodyPosition, out rigidBodyRotation);
        WorldPosition = rigidBodyPosition;
        Mesh.position = rigidBodyPosition;

        WorldRotation = rigidBodyRotation;
        Mesh.rotation = rigidBodyRotation;
    }

    public bool isGrounded()
    {
        return Collider.isGrounded;
    }

    /// <summary>
    /// Zeroes the angular velocity of the whole Rigidbody the collider is attached to, not a spin
    /// of this wheel alone.
    /// </summary>
    public void Reset()
    {
        Collider.attachedRigidbody.angularVelocity = Vector3.zero;
    }

    public Vector3 GetWorldPos()
    {
        return Collider.attachedRigidbody.transform.position;
    }

    public Vector3 GetLocalPos()
    {
        return Collider.transform.localPosition;
    }

    public float GetRpm()
    {
        return Collider.rpm;
    }

    public float GetRadius()
    {
        return Collider.radius;
    }

    /// <param name="omega">Angular velocity in radian</param>
    public void SetAngularVelocityRad(float omega)
    {
        // Replaces the rigidbody's entire world-space angular velocity with a spin about world X
        // only.
        Vector3 angularVelocityWheel = new Vector3(omega, 0, 0);
        Collider.attachedRigidbody.angularVelocity = angularVelocityWheel;
    }

    public void SetLinearVelocity(float speed_ms)
    {
        // Example: 2 m/s on a 0.5 m radius gives 4 rad/s.
        float angularVelocity = speed_ms / GetRadius();
        SetAngularVelocityRad(angularVelocity);
    }

    /// <returns>The linear speed of the wheel.</returns>
    public float GetLinearVelocity()
    {
        // Circumference times revolutions per second: a radius of 0.5 m at 60 rpm gives 2π·0.5·1 ≈
        // 3.14 m/s.
        return 2.0f * Mathf.PI * GetRadius() * GetRpm() / 60.0f;
    }

    public bool IsOnLeft()
    {
        // A wheel at local x of exactly 0 is neither left nor right.
        return GetLocalPos().x < 0.0f;
    }

    public bool IsOnRight()
    {
        return GetLocalPos().x > 0.0f;
    }

    public bool IsInFront()
    {
        return GetLocalPos().z > 0.0f;
    }

    public void SetWheelsLayer(int layer)
    {
        Collider.gameObject.layer = layer;
    }
}
