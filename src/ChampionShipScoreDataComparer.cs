/*
 * Sorts driver ids for championship standings by looking up each id's score record, highest
 * championship score first, with ties broken as coded below.
 */
using System;
using System.Collections.Generic;

internal class ChampionShipScoreDataComparer : IComparer<int>
{
	public ChampionShipScoreDataComparer(Dictionary<int, RaceScoreData> raceScores)
	{
		m_raceScores = raceScores;
	}

	public int Compare(int driverId1, int driverId2)
	{
		if (driverId1 == driverId2)
		{
			Galnovo.Log.Error("The same driver shouldn't be present twice in the scores data...");
			return 0;
		}

		// Each id must be a key holding a ChampionShipScoreData, else the lookup or cast throws.
		ChampionShipScoreData driver1Data = (ChampionShipScoreData)(m_raceScores[driverId1]);
		ChampionShipScoreData driver2Data = (ChampionShipScoreData)(m_raceScores[driverId2]);
		if (driver1Data.ChampionshipScore != driver2Data.ChampionshipScore)
		{
			return driver2Data.ChampionshipScore.CompareTo(driver1Data.ChampionshipScore);
		}
		else if (driver2Data.IsAI == driver1Data.IsAI) // same type of driver (AI or human)
		{
			return driver1Data.PreviousChampionshipScore.CompareTo(driver2Data.PreviousChampionshipScore);
		}
		else if (driver2Data.IsAI)
		{
			// Equal scores and driver2 is AI: X.CompareTo(X+1) returns -1, so the human driver1
			// sorts first; the else branch mirrors this with +1.
			return driver2Data.ChampionshipScore.CompareTo(driver1Data.ChampionshipScore + 1);
		}
		else
		{
			return driver2Data.ChampionshipScore.CompareTo(driver1Data.ChampionshipScore - 1);
		}
	}

	private Dictionary<int, RaceScoreData> m_raceScores;
};
