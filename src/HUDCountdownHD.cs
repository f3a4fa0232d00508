/*
 * Shows a race countdown by making visible only the image that matches the current step (3, 2, 1
 * or Go) and hiding Go after a delay. Each number's animation end calls OnFinishNumberAnimation,
 * which syncs RealTimer, vibrates, and, for local human 0, plays the countdown sound or, at 0,
 * dispatches OnFinishCountdown.
 */
using Galnovo;
using Galnovo.Relays;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HUDCountdownHD : MonoBehaviour
{
	public Relay OnFinishCountdown { get; } = new Relay(1, 0);
	public float RealTimer { get; private set; } = 4f;

	[SerializeField]
	private Image m_sprite3;
	[SerializeField]
	private Image m_sprite2;
	[SerializeField]
	private Image m_sprite1;
	[SerializeField]
	private Image m_spriteGo;
	[SerializeField]
	private float GoHideDelay = 1f;

	private Driver m_driver;
	private int m_currentCountdown = 4;

	public void StartRace(Driver driver)
	{
		// At 4 the timer stays above 3, so Update does not tick until the first animation sync.
		RealTimer = 4f;
		m_currentCountdown = 4;
		m_driver = driver;
		HideCountdown();
	}

	public void SetCountdown(int countdown)
	{
		m_currentCountdown = countdown;
		// A negative step such as -1 deactivates the whole HUD.
		gameObject.SetActive(m_currentCountdown >= 0);

		m_sprite3.gameObject.SetActive(m_currentCountdown == 3);
		m_sprite2.gameObject.SetActive(m_currentCountdown == 2);
		m_sprite1.gameObject.SetActive(m_currentCountdown == 1);
		m_spriteGo.gameObject.SetActive(m_currentCountdown == 0);

		if (m_currentCountdown == 0)
		{
			StartCoroutine(DelayedHideGo());
		}
	}

	public void OnFinishNumberAnimation()
	{
		// Only steps 3 and 2 resync the timer; after 2, Update counts it down freely to 0.
		if (m_currentCountdown >= 2)
		{
			RealTimer = m_currentCountdown;
		}

		m_driver.VibrationManager?.Play(VibrationManager.Vibration.COUNTDOWN);
		// Other local players still vibrate but skip the sound and the dispatch.
		if (m_driver.LocalHumanId != 0)
		{
			return;
		}

		if (m_currentCountdown == 0)
		{
			Singleton<GameManager>.Instance.SoundManager.PlaySound(ERaceSounds.CountdownGo);
			OnFinishCountdown.Dispatch();
		}
		else
		{
			Singleton<GameManager>.Instance.SoundManager.PlaySound(ERaceSounds.Countdown);
		}
	}

	private void Awake()
	{
		HideCountdown();
	}
	private void Update()
	{
		if (RealTimer <= 3f)
		{
			RealTimer = Mathf.Max(RealTimer - Time.deltaTime, 0f);
		}
	}

	private void HideCountdown()
	{
		m_sprite3.gameObject.SetActive(false);
		m_sprite2.gameObject.SetActive(false);
		m_sprite1.gameObject.SetActive(false);
		m_spriteGo.gameObject.SetActive(false);
	}

	private IEnumerator DelayedHideGo()
	{
		yield return new WaitForSeconds(GoHideDelay);
		// Passing -1 hides the Go image and the HUD.
		SetCountdown(-1);
	}
}
