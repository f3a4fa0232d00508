/*
 * Touch steering control. Each frame, if a touch lies inside a rectangle sized from the
 * BoxCollider, it sends a steer value of -1 for left or 1 for right to input slot 0.
 */
using Galnovo;
using UnityEngine;

public class SteerButton : MonoBehaviour
{
	public bool Left;

	private Rect m_pBounds = new Rect();

	public void Start()
	{
		BoxCollider col = GetComponent<Collider>() as BoxCollider;
		m_pBounds.width = col.size.x;
		m_pBounds.height = col.size.y;
		// The rectangle takes the collider's local size and centre, while touch positions are in
		// screen pixels.
		m_pBounds.center = col.center;
	}

	public void Update()
	{
		foreach (Touch touch in Input.touches)
		{
			if (m_pBounds.Contains(touch.position))
			{
				if (Left)
				{
					Singleton<InputManager>.Instance?.SetAction(0, EAction.Steer, -1.0f);
				}
				else
				{
					Singleton<InputManager>.Instance?.SetAction(0, EAction.Steer, 1.0f);
				}
				// Only the first touch inside the bounds counts, so at most one action is sent per
				// frame.
				return;
			}
		}
	}

	public void OnEnter()
	{
	}
}
