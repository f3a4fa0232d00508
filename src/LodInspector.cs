/*
 * Reports its LOD id to a LodRemote whenever this object is about to render.
 */
using UnityEngine;

public class LodInspector : MonoBehaviour
{
	public int m_iLodId;
	public LodRemote m_pLodRemote;

	public void OnWillRenderObject()
	{
		if(m_pLodRemote)
		{
			m_pLodRemote.SetCurrentLod(m_iLodId);
		}
	}
}
