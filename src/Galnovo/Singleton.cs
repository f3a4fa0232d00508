/*
 * Base MonoBehaviour that keeps one static instance per T. The first Awake claims it and any later
 * instance destroys itself. The instantiate relay dispatches true on a claim and false when the
 * claiming instance is destroyed.
 */
using Galnovo.Relays;
using UnityEngine;

namespace Galnovo
{
	public abstract class Singleton<T> : MonoBehaviour
		where T : MonoBehaviour
	{
		static private Relay<bool> m_instantiateRelay = new Relay<bool>();
		static private T s_instance = null;

		static public T Instance
		{ get { return s_instance; } }
		static public bool IsInstanced
		{ get { return s_instance != null; } }
		static public IRelayLink<bool> InstantiateRelay
		{ get { return m_instantiateRelay; } }

		protected virtual void Awake()
		{
			if (!IsInstanced)
			{
				s_instance = (this as T);
				// Only a root object can persist across scene loads, so a child instance lives and
				// dies with its scene.
				if (transform.parent == null) { DontDestroyOnLoad(this); }
			}
			if (s_instance != this)
			{
				Log.Error(string.Format("{0}: already instanced -> destroying {1}", GetType().Name, name));
				// Destroy(this) removes only this component, not its GameObject.
				Destroy(this);
			}
			else
			{ m_instantiateRelay.Dispatch(true); }
		}
		protected virtual void OnDestroy()
		{
			if (s_instance == this)
			{
				m_instantiateRelay.Dispatch(false);
				s_instance = null;
			}
		}
		protected virtual void OnApplicationQuit()
		{ }
	}
}
