/*
 * Base page with a four-state cycle: HIDDEN, APPEAR, VISIBLE, DISAPPEAR, then HIDDEN. Show
 * requests a transition. SetPageState stores the state, keeps the GameObject active for every
 * state but HIDDEN, notifies listeners on real changes and re-evaluates at once. Each Update, a
 * page in APPEAR or DISAPPEAR asks UpdateTransition whether the transition is still running; the
 * base answers false, so it completes immediately, and subclasses answer true to hold it.
 */
using System.Collections;
using UnityEngine;

namespace Galnovo;

public class UIPageBase : MonoBehaviour
{
	public delegate void StateDelegate(UIPageBase page);

	public enum PageState
	{
		HIDDEN,
		APPEAR,
		VISIBLE,
		DISAPPEAR
	}

	public enum PageTransition
	{
		/// <summary>
		/// Values equal the matching PageState members.
		/// </summary>
		APPEAR = 1,
		DISAPPEAR = 3
	}

	private PageState m_pageState;

	private StateDelegate m_stateListener;

	public bool IsActive => GetPageState() != PageState.HIDDEN;

	public PageState GetPageState()
	{
		return m_pageState;
	}

	public virtual void PushToFront()
	{
		base.transform.SetAsLastSibling();
	}

	public void RegisterStateListener(StateDelegate method, bool register)
	{
		if (register)
		{
			m_stateListener += method;
		}
		else
		{
			m_stateListener -= method;
		}
	}

	public virtual void Show(bool value)
	{
		if (value && (GetPageState() == PageState.HIDDEN || GetPageState() == PageState.DISAPPEAR))
		{
			SetPageState(PageState.APPEAR);
		}
		else if (!value && (GetPageState() == PageState.VISIBLE || GetPageState() == PageState.APPEAR))
		{
			// value is false on this branch, so this always sets DISAPPEAR.
			SetPageState(value ? PageState.APPEAR : PageState.DISAPPEAR);
		}
		else if (!value && GetPageState() == PageState.HIDDEN)
		{
			// Force reapplies HIDDEN to deactivate the GameObject without notifying listeners.
			SetPageState(PageState.HIDDEN, force: true);
		}
	}

	public virtual IEnumerator OnLoad()
	{
		yield return null;
	}

	public virtual void OnUnload()
	{
	}

	protected virtual void Awake()
	{
	}

	protected void SetPageState(PageState state, bool force = false)
	{
		bool stateChanged = state != m_pageState;
		if (stateChanged || force)
		{
			m_pageState = state;
			base.gameObject.SetActive(m_pageState != PageState.HIDDEN);
			if (m_stateListener != null && stateChanged)
			{
				m_stateListener(this);
			}
			// For a base page, APPEAR becomes VISIBLE within this one call through recursion, and
			// listeners see both states in order.
			UpdatePageState();
		}
	}

	protected virtual void Update()
	{
		UpdatePageState();
	}

	protected virtual bool UpdateTransition(PageTransition transition)
	{
		return false;
	}

	private void UpdatePageState()
	{
		switch (m_pageState)
		{
		case PageState.APPEAR:
			if (!UpdateTransition(PageTransition.APPEAR))
			{
				SetPageState(PageState.VISIBLE);
			}
			break;
		case PageState.DISAPPEAR:
			if (!UpdateTransition(PageTransition.DISAPPEAR))
			{
				SetPageState(PageState.HIDDEN);
			}
			break;
		}
	}
}
