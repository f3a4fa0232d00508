/*
 * Tracks the latest value of an enum used as an ordered sequence of states and dispatches each
 * value's relay when that state is set. A subscriber asking for a state at or before the current
 * one is called back at once and nothing is stored, so no reached stage is missed.
 */
using Galnovo.Relays;
using System;

namespace Galnovo
{
	public class StateEventManager<T> where T : struct, IComparable
	{
		public T CurrentEvent
		{
			get {
				return this.m_currentEvent;
			}
			set {
				this.m_currentEvent = value;
				this.m_currentIndex = this.ConvertToEnumIndex(this.m_currentEvent);
				this.m_relays[this.m_currentIndex].Dispatch(this.m_currentEvent);
			}
		}

		public StateEventManager(T currentEvent)
		{
			// Indexes come from Convert.ToInt32, so the enum values must run 0..n-1 to fit this
			// array; values 0, 1 and 5 would overflow it.
			this.m_relays = new Relay<T>[Enum.GetValues(typeof(T)).Length];
			for (int i = 0; i < this.m_relays.Length; i++)
			{
				this.m_relays[i] = new Relay<T>(0, 10);
			}
			this.CurrentEvent = currentEvent;
		}

		public bool RegisterOnStateEvent(T eventToListen, Action<T> callback, bool register)
		{
			int eventIndex = this.ConvertToEnumIndex(eventToListen);
			bool result;
			if (register)
			{
				// Returns false after an immediate callback and true when the callback is queued
				// on the relay; unregistering always returns true.
				if (this.m_currentIndex >= eventIndex)
				{
					if (callback != null)
					{
						callback(eventToListen);
					}
					result = false;
				}
				else
				{
					this.m_relays[eventIndex].AddOnce(callback, false);
					result = true;
				}
			}
			else
			{
				this.m_relays[eventIndex].RemoveOnce(callback);
				result = true;
			}
			return result;
		}

		private int ConvertToEnumIndex(T evt)
		{
			return Convert.ToInt32(evt);
		}

		private T m_currentEvent;

		private int m_currentIndex = -1;

		private Relay<T>[] m_relays;
	}
}
