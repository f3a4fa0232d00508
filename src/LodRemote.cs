using UnityEngine;

public class LodRemote : MonoBehaviour
{
	public LODGroup[] m_pLodGroupReceiver = new LODGroup[3];

	public void SetCurrentLod(int iLodId)
	{
		foreach(LODGroup pLodGroup in m_pLodGroupReceiver)
		{
			if(!pLodGroup || !pLodGroup.enabled)
				continue;

			// Set current global lod settings
			pLodGroup.ForceLOD(iLodId);

			// Animate only the first lod
			Animator pAnimator = pLodGroup.GetComponent<Animator>();
			if(pAnimator)
				pAnimator.enabled = iLodId == 0; // true only for first lod

		}
	}
}
