using UnityEngine;

public struct CollisionData {
	public Rigidbody solid, other;
	public Vector3 position, normal;
	public float depth;
	public int surface;
		
	/// <summary>
	/// Clears every field so a reused record keeps no earlier contact.
	/// </summary>
	public void Reset() {
		solid = null;
		other = null;
		position = Vector3.zero;
		normal = Vector3.zero;
		depth = 0f;
		surface = 0;
	}
}
