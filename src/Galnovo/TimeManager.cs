/*
 * Shares Unity's global time scale among several owners. Each owner's request, a scale plus a
 * fixed time step, sits in a list, and only the last entry is applied to Time.timeScale and
 * Time.fixedDeltaTime. The manager owns the first entry, made in the constructor, which acts as
 * the default. An owner that updates keeps its position, so its new value applies only while it is
 * on top. Listeners hear applied values only while a GameManager singleton exists.
 */
using Galnovo.Relays;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Galnovo
{
	public class TimeManager
	{
		/// <summary>
		/// Reads the manager's own request and falls back to the live Time.timeScale if that entry
		/// has been removed.
		/// </summary>
		public float DefaultTimeScale
		{
			get
			{
				float result = Time.timeScale;
				int requestIndex = this.FindRequestIndex(this);
				if (requestIndex >= 0)
				{
					result = this.m_requests[requestIndex].TimeScale;
				}
				return result;
			}
		}

		public float DefaultFixedDeltaTime
		{
			get {
				return this.m_defaultFixedDeltaTime;
			}
		}

		/// <summary>
		/// The fixed step captured here is the base for every request.
		/// </summary>
		public TimeManager()
		{
			this.m_defaultFixedDeltaTime = Time.fixedDeltaTime;
			this.SetDefaultTimeScale(Time.timeScale, false);
		}

		public void RegisterListener(Action<float, float> method, bool register)
		{
			this.m_listeners.RegisterListener(method, register, false);
		}

		/// <summary>
		/// Pausing adds or overwrites this owner's request with scale 0, and unpausing removes it.
		/// Stacking is by position: if A pauses and B then sets 0.5, time runs at 0.5 until B
		/// restores, and then returns to A's 0.
		/// </summary>
		public void PauseGame(object owner, bool pause)
		{
			if (pause)
			{
				this.SetTimeScale(owner, 0f, false);
			}
			else
			{
				this.RestoreTimeScale(owner);
			}
		}

		public void SetDefaultTimeScale(float timeScale, bool scaleFixedDeltaTime = false)
		{
			this.SetTimeScale(this, timeScale, scaleFixedDeltaTime);
		}

		public void SetTimeScale(object owner, float timeScale, bool scaleFixedDeltaTime = false)
		{
			// With a default step of 0.02 and scale 0.5, the stored step is 0.01 when scaling is
			// requested and 0.02 otherwise.
			TimeManager.Request item = new TimeManager.Request(owner, timeScale, this.m_defaultFixedDeltaTime * ((!scaleFixedDeltaTime) ? 1f : timeScale));
			int requestIndex = this.FindRequestIndex(owner);
			if (requestIndex >= 0)
			{
				this.m_requests[requestIndex] = item;
				// Replacing an entry below the top changes nothing now; it applies once the
				// entries above it are restored.
				if (requestIndex >= this.m_requests.Count - 1)
				{
					this.UpdateTimeScale();
				}
			}
			else
			{
				this.m_requests.Add(item);
				this.UpdateTimeScale();
			}
		}

		public void RestoreTimeScale(object owner)
		{
			int requestIndex = this.FindRequestIndex(owner);
			if (requestIndex >= 0)
			{
				this.m_requests.RemoveAt(requestIndex);
				// After removal, requestIndex equals Count only when the top was removed, so lower removals
				// leave the active scale as it is.
				if (requestIndex >= this.m_requests.Count)
				{
					this.UpdateTimeScale();
				}
			}
		}

		public void Reset()
		{
			// Keeps only index 0, the manager's default request, and applies it.
			this.m_requests.RemoveRange(1, this.m_requests.Count - 1);
			this.UpdateTimeScale();
		}

		private int FindRequestIndex(object owner)
		{
			for (int i = 0; i < this.m_requests.Count; i++)
			{
				// Owners are compared by reference (object ==), so a boxed value passed twice
				// counts as two separate owners.
				if (this.m_requests[i].Owner == owner)
				{
					return i;
				}
			}
			return -1;
		}

		private void UpdateTimeScale()
		{
			// Relies on at least one request existing, normally the constructor's default entry.
			Time.timeScale = this.m_requests[this.m_requests.Count - 1].TimeScale;
			Time.fixedDeltaTime = this.m_requests[this.m_requests.Count - 1].FixedDeltaTime;
			if (Singleton<GameManager>.IsInstanced)
			{
				this.m_listeners.Dispatch(Time.timeScale, Time.fixedDeltaTime);
			}
		}

		private List<TimeManager.Request> m_requests = new List<TimeManager.Request>();

		private Relay<float, float> m_listeners = new Relay<float, float>(1, 0);

		private float m_defaultFixedDeltaTime = -1f;

		public delegate void TimeScaleDelegate(float timeScale, float fixedDeltaTime);

		/// <summary>
		/// Being a struct, an entry read from the list is a copy, so changes are made by storing a
		/// whole new Request, as SetTimeScale does.
		/// </summary>
		private struct Request
		{
			public float TimeScale { get; set; }

			public float FixedDeltaTime { get; set; }

			public object Owner { get; set; }

			public Request(object owner, float timeScale, float fixedDeltaTime)
			{
				this.Owner = owner;
				this.TimeScale = timeScale;
				this.FixedDeltaTime = fixedDeltaTime;
			}
		}
	}
}
