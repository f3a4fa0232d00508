/*
 * Relays the number animation's end event to the countdown HUD.
 */
using UnityEngine;

public class HUDCountdownNumber : MonoBehaviour
{
	public void OnFinishAnimation()
	{
		m_countdownHUD.OnFinishNumberAnimation();
	}

	[SerializeField]
	private HUDCountdownHD m_countdownHUD;
}
