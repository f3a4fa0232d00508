using Photon.Pun;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class allows the pooling of photon view Ids, which provides three benefits:
/// <ul>
///     <li> It avoids a potential race condition where AllocateViewID
///     (which relies on local state to determine the range of available view Ids) can lead to duplicate
///     view Ids when objects are rapidly spawned before the local state has synch'd
///     </li>
///     <li>It avoids the substantial hit of repeatedly calling AllocateViewID
///     </li>
///     <li>It allows view Ids to be recycled, after an appropriate delay to allow stale photon RPC messages to be discarded.
/// </li>
/// </ul>
/// </summary>
public class PhotonPun2ViewIdPool {
	const float DELAY_BEFORE_REUSE = 10;     // 10 seconds

	/// <summary>
	/// Return an available photon view id.  This will first use the pool, but will fall back to the expensive
	/// PhotonNetwork.AllocateViewID when that runs out.
	/// <returns>An available photon view id</returns>
	/// </summary>
	public int AcquireViewId() {
		// Only the oldest entry is checked. Releases are appended in time order, so if it is still
		// cooling down, every later entry is too, and a fresh id is allocated instead.
		if (m_pool.Count == 0 || Time.realtimeSinceStartup - m_pool[0].ReleaseTime < DELAY_BEFORE_REUSE) {
			return PhotonNetwork.AllocateViewID(false);
		} 
		int returnValue = m_pool[0].ViewId;
		m_pool.RemoveAt(0);
		return returnValue;
	}

	/// <summary>
	/// Make a photon viewId available for recycling.  Note that it will not be immediately available, a
	/// delay will be imposed to allow stale RPCs to be ignored before it can actually be reused.
	/// </summary>
	public void ReleaseViewId(int viewId) {
		// Appending keeps the list ordered by release time, which AcquireViewId relies on.
		m_pool.Add(new ViewIdTime (viewId, Time.realtimeSinceStartup));
	}

	/// <summary>
	/// Remove all view ids from the pool
	/// </summary>
	public void Clear() {
		m_pool.Clear();
	}

	private struct ViewIdTime {
		public ViewIdTime(int viewId, float releaseTime) {
			this.ViewId = viewId;
			this.ReleaseTime = releaseTime;
		}
		public int ViewId { get; set; }
		public float ReleaseTime { get; set; }
	}

	private List<ViewIdTime> m_pool = new List<ViewIdTime>();
}
