/*
 * Generic singleton mapping each enum value to a page resource and a loaded page instance, both
 * indexed by the enum's integer value. Load is a coroutine: it loads the resource, instantiates it
 * under this transform through ResourceManager, waits while ResourceManager.GameNeedsUpdate is
 * set, runs the page's OnLoad and leaves it hidden. Unload reverses this by calling OnUnload,
 * releasing the instance, clearing the slot and unloading the resource.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Galnovo;

public abstract class UIManagerBase<ENUM, ENUM_ARRAY> : Singleton<UIManagerBase<ENUM, ENUM_ARRAY>> where ENUM : struct, IConvertible where ENUM_ARRAY : EnumArray<ENUM, UIPageResource>, new()
{
	[Serializable]
	public class InstanceArray : EnumArray<ENUM, UIPageBase>
	{
	}

	private InstanceArray m_instances = new InstanceArray();

	[SerializeField]
	private ENUM_ARRAY m_resources = new ENUM_ARRAY();

	public int Count => m_resources.Length;

	public UIPageBase GetPage(ENUM page)
	{
		return m_instances[ConvertEnumToIndex(page)];
	}

	public T GetPage<T>(ENUM page) where T : UIPageBase
	{
		return m_instances[ConvertEnumToIndex(page)] as T;
	}

	public virtual IEnumerator Load(ENUM page)
	{
		// A page already loaded skips straight to the final check.
		if (m_instances[ConvertEnumToIndex(page)] == null)
		{
			yield return m_resources[ConvertEnumToIndex(page)].LoadAsyncCoroutine();
			if (m_resources[ConvertEnumToIndex(page)].Resource != null)
			{
				m_instances[ConvertEnumToIndex(page)] = Singleton<ResourceManager>.Instance.AcquireInstance(m_resources[ConvertEnumToIndex(page)].Resource, base.transform);
				while (ResourceManager.GameNeedsUpdate)
				{
					yield return null;
				}
				if (m_instances[ConvertEnumToIndex(page)] != null)
				{
					yield return m_instances[ConvertEnumToIndex(page)].OnLoad();
					// A fresh page is HIDDEN, so Show(false) forces HIDDEN and deactivates its
					// GameObject.
					Show(page, state: false);
				}
				else
				{
					// No instance was obtained, so the loaded resource is released again.
					m_resources[ConvertEnumToIndex(page)].Unload();
				}
			}
		}
		if (m_instances[ConvertEnumToIndex(page)] == null)
		{
			Log.Error($"{GetType().Name}({GetResourceName(page)}): invalid resource (missing page ?)");
		}
	}

	public virtual void Show(ENUM page, bool state)
	{
		if (m_instances[ConvertEnumToIndex(page)] != null)
		{
			m_instances[ConvertEnumToIndex(page)].Show(state);
		}
		else if (state)
		{
			// Hiding a missing page is silent; only a failed show warns.
			Log.Warning($"UI: unable to show {page}");
		}
	}

	public virtual void Unload(ENUM page)
	{
		if (m_instances[ConvertEnumToIndex(page)] != null)
		{
			m_instances[ConvertEnumToIndex(page)].OnUnload();
			Singleton<ResourceManager>.Instance.ReleaseInstance(m_instances[ConvertEnumToIndex(page)]);
			m_instances[ConvertEnumToIndex(page)] = null;
			m_resources[ConvertEnumToIndex(page)].Unload();
		}
	}

	/// <summary>
	/// Example: an enum value of 2 reads slot 2; subclasses override this for other mappings.
	/// </summary>
	protected virtual int ConvertEnumToIndex(ENUM page)
	{
		return Convert.ToInt32(page);
	}

	protected string GetResourceName(ENUM page)
	{
		return page.ToString();
	}
}
