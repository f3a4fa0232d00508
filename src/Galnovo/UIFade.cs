/*
 * Page whose transitions are driven by an Animator fade. Entering APPEAR fires the fade-out
 * trigger and entering DISAPPEAR the fade-in trigger. The page then stays in that state until
 * OnFadeAnimFinished is called, after which UIPageBase moves it to VISIBLE or HIDDEN.
 * LoadingController reacts to scene loader events and returns whether the page is settled.
 */
using UnityEngine;

namespace Galnovo;

public class UIFade : UIPageBase
{
	[SerializeField]
	private Animator m_animator;

	private bool m_isAnimFinished = true;

	[SerializeField]
	private string m_fadeInTrigger = "Fade In";

	[SerializeField]
	private string m_fadeOutTrigger = "Fade Out";

	/// <summary>
	/// For STARTED or GAME_LOADED it returns true only once the page is VISIBLE, starting
	/// Show(true) if it is hidden or disappearing; unload and finish events start hiding and return
	/// true.
	/// </summary>
	public bool LoadingController(SceneLoader.Event evt)
	{
		switch (evt)
		{
		case SceneLoader.Event.STARTED:
		case SceneLoader.Event.GAME_LOADED:
			switch (GetPageState())
			{
			case PageState.HIDDEN:
			case PageState.DISAPPEAR:
				Show(value: true);
				return false;
			case PageState.APPEAR:
				return false;
			case PageState.VISIBLE:
				return true;
			}
			break;
		case SceneLoader.Event.UNLOAD:
		case SceneLoader.Event.LOADING_FINISHED:
			Show(value: false);
			return true;
		}

		return true;
	}

	public void SetVisible()
	{
		SetPageState(PageState.VISIBLE);
	}

	protected override void Awake()
	{
		base.Awake();
		// Removed again in OnDestroy.
		RegisterStateListener(OnPageStateChange, register: true);
	}

	protected void FadeIn()
	{
		// Cleared before triggering so UpdateTransition holds the state until the animation
		// reports back.
		m_isAnimFinished = false;
		m_animator.SetTrigger(m_fadeInTrigger);
	}

	protected void FadeOut()
	{
		m_isAnimFinished = false;
		m_animator.SetTrigger(m_fadeOutTrigger);
	}

	protected void OnFadeAnimFinished()
	{
		m_isAnimFinished = true;
	}

	protected override void Update()
	{
		base.Update();
	}

	protected override bool UpdateTransition(PageTransition transition)
	{
		return !m_isAnimFinished;
	}

	private void OnDestroy()
	{
		RegisterStateListener(OnPageStateChange, register: false);
	}

	private void OnPageStateChange(UIPageBase page)
	{
		switch (GetPageState())
		{
		case PageState.APPEAR:
			FadeOut();
			break;
		case PageState.DISAPPEAR:
			FadeIn();
			break;
		}
	}
}
