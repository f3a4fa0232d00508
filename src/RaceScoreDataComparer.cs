/*
 * Sorts driver ids by their RaceScoreData, either by race score (highest first) or by rank (lowest
 * first), and on ties places human drivers before AIs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class RaceScoreDataComparer : IComparer<int>
{
    private Dictionary<int, RaceScoreData> m_raceScores;
    private bool m_compareScoreAndNotPosition;

    public RaceScoreDataComparer(Dictionary<int, RaceScoreData> raceScores, bool compareScoreAndNotPosition)
    {
        m_raceScores = raceScores;
        m_compareScoreAndNotPosition = compareScoreAndNotPosition;
    }

    public int Compare(int driverId1, int driverId2)
    {
        if (driverId1 == driverId2)
        {
            // Logs the duplicate and treats the two as equal.
            Galnovo.Log.Error("The same driver shouldn't be present twice in the scores data...", null);
            return 0;
        }

        // Each id must be a key of the dictionary, or the lookup throws.
        RaceScoreData data1 = m_raceScores[driverId1];
        RaceScoreData data2 = m_raceScores[driverId2];

        if (m_compareScoreAndNotPosition)
        {
            if (data1.RaceScore != data2.RaceScore)
            {
                return data2.RaceScore.CompareTo(data1.RaceScore);
            }
            else if (data2.IsAI == data1.IsAI)
            {
                // Same score and same kind of driver: the lower previous score comes first.
                return data1.PreviousRaceScore.CompareTo(data2.PreviousRaceScore);
            }
            else if (data2.IsAI)
            {
                // Scores are equal here, so comparing with one added returns -1 and the human
                // data1 sorts before the AI data2.
                return data2.RaceScore.CompareTo(data1.RaceScore + 1);
            }
            else
            {
                // Mirror case: data1 is the AI, the result is 1 and data1 sorts after the human.
                return data2.RaceScore.CompareTo(data1.RaceScore - 1);
            }
        }
        else
        {
            if (data1.Rank != data2.Rank)
            {
                return data1.Rank.CompareTo(data2.Rank);
            }
            else if (data2.IsAI)
            {
                // Same rank with data2 an AI gives -1, putting data1 first; otherwise data1 goes
                // after.
                return data1.Rank.CompareTo(data2.Rank + 1);
            }
            else
            {
                return data1.Rank.CompareTo(data2.Rank - 1);
            }
        }
    }
}
