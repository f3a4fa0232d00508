/*
 * Debug race mode that loads the default player into slot 0 and spreads drivers randomly over the
 * children of the scene object named Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugAiGameMode : InGameGameMode
{
    public override void CreatePlayers()
    {
        DebugMgr.Instance.LoadDefaultPlayer(0, this);
    }

    /// <summary>
    /// Removing the chosen index means no two drivers share a slot; once all eight are taken,
    /// Random.Range(0, 0) gives 0 and indexing the empty list throws.
    /// </summary>
    int GetRandomStartPos(List<int> pAvailableStartPos)
    {
        int lPos = pAvailableStartPos[UnityEngine.Random.Range(0, pAvailableStartPos.Count)];
        pAvailableStartPos.Remove(lPos);

        return lPos;
    }

    public override void ComputeVehiclesPositionsOnStartLineBasedOnRank()
    {
        GameObject lStartPos = GameObject.Find("Start");
        if (lStartPos != null)
        {
            List<int> lAvailableStartPos = new List<int>() { 0, 1, 2, 3, 4, 5, 6, 7 };
            foreach (var item in m_drivers.Values)
            {
                StartPositions[item.Id] = lStartPos.transform.GetChild(GetRandomStartPos(lAvailableStartPos)) as Transform;
            }
        }
    }
}
