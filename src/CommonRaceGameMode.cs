/*
 * Race rules shared by race modes: per-driver scores, start-line slots and end-of-race handling.
 * UpdateScores gives drivers still racing the ranks after every finished driver, ordered by
 * remaining distance. ChooseVehiclesRankForStartLine deals ranks 0 to 7, humans first within a
 * window set by the placement preference, then AIs from the leftovers.
 * ComputeVehiclesPositionsOnStartLineBasedOnRank turns those ranks into grounded start transforms.
 * Awake and Dispose pair the player-creation subscription.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Galnovo;

public class CommonRaceGameMode : InGameGameMode
    {
        public override void Awake()
        {
            base.Awake();
            // Unsubscribed in Dispose, so each Awake must be matched by a Dispose.
            _chanceDispatcher.OnCreatePlayer += AddPlayerData;
        }

        public override void Dispose()
        {
            _chanceDispatcher.OnCreatePlayer -= AddPlayerData;
            base.Dispose();
        }
        
        protected override void OnLocalHumanDriverRaceEnded(RcVehicle pVehicle)
        {
            base.OnLocalHumanDriverRaceEnded(pVehicle);

            PlayFinishAnimsAndSounds(pVehicle);

            Singleton<RewardManager>.Instance.CanUnlockPuzzlePieces(true);
        }

        /// <summary>
        /// Update scores taking into account that AIs with a rank AFTER a human player are considered as within the race.
        /// </summary>
        public override void UpdateScores()
        {
            // Finished drivers only raise highestRank; unfinished ones are collected to be ranked
            // after them.
            List<Tuple<int, Driver>> ranksToChange = new List<Tuple<int, Driver>>();
            int highestRank = -1;
            foreach (Driver driver in m_drivers.Values)
            {
                RcVehicleRaceStats pStats = driver.Kart.RaceStats;
                if (pStats.IsRaceEnded())
                {
                    int rank = pStats.GetRank();
                    if (rank > highestRank)
                    {
                        highestRank = rank;
                    }
                }
                else
                {
                    ranksToChange.Add(new Tuple<int, Driver>(driver.Id, driver));
                }
            }
            // Becomes the first free rank: with finished ranks 0 and 1 it is 2; with nobody
            // finished, -1 becomes 0.
            highestRank++;

            Tuple<int, Driver>[] pSortedArray = ranksToChange.ToArray();
            // RankComparer puts the smallest distance to the finish first, so the closest
            // unfinished driver takes highestRank.
            Array.Sort(pSortedArray, new RankComparer(_aiManager));
            for (int i = 0; i < pSortedArray.Length; i++)
            {
                // ChampionShipScores is indexed by rank, so it needs an entry up to the last rank
                // handed out.
                int rank = i + highestRank;
                Tuple<int, Driver> pKartIdDriver = pSortedArray[i];
                Kart pKart = GetKart(pKartIdDriver.Item1);
                if (pKart)
                {
                    SetDriverScore(pKart.GetVehicleId(), Singleton<GameConfigurator>.Instance.GameSettings.ChampionShipScores[rank]);
                }
            }
        }

        public override void ChooseVehiclesRankForStartLine()
        {
            //Only the master client (or someone alone) can make this choice right?
            if (GkNetMgr.Instance.IsDisconnectedOrMasterClient == false)
            {
                return;
            }

            int nbHumans = 0;

            if (GkNetMgr.Instance.IsConnected)
            {
                foreach (Driver pDriver in this.Drivers.Values)
                {
                    if (pDriver.IsHuman)
                    {
                        nbHumans++;
                    }
                }
            }
            else
            {
                // Offline, humans are counted from the local player setting rather than from
                // Drivers.
                nbHumans = Singleton<GameConfigurator>.Instance.NbLocalPlayers;
            }

            int fromRank = 0;
            int toRank = 0;

            HumanPlayersPlacement placement = GamePreferences.PlayersPlacementOnStartLine.Value;

            // Slots run 0 to 7. With two humans, BACK gives the window 6 to 7, FRONT gives 0 to 1,
            // MIXED allows any slot.
            switch (placement)
            {
                case HumanPlayersPlacement.BACK:
                    {
                        fromRank = 8 - nbHumans;
                        toRank = 7;
                        break;
                    }
                case HumanPlayersPlacement.MIXED:
                    {
                        fromRank = 0;
                        toRank = 7;
                        break;
                    }
                case HumanPlayersPlacement.FRONT:
                    {
                        fromRank = 0;
                        toRank = nbHumans - 1;
                        break;
                    }
            }

            List<int> remainingRanks = new List<int>(8);
            for (int i = 0; i < 8; i++)
            {
                remainingRanks.Add(i);
            }

            foreach (Driver pDriver in this.Drivers.Values)
            {
                if (pDriver.IsHuman)
                {
                    int position = -1;
                    do
                    {
                        // Draws again until the rank falls inside the window; the loop only ends
                        // if such a rank is still in remainingRanks.
                        position = remainingRanks[Singleton<RandomManager>.Instance.Next(remainingRanks.Count - 1)];
                    } while (position < fromRank || position > toRank);

                    SetInitialPlayerRank(pDriver.Id, (int)position);

                    // Removing the used rank keeps two drivers from sharing a slot.
                    remainingRanks.Remove(position);
                }
            }

            // AIs run after all humans and take whatever ranks are left, with no window.
            foreach (Driver pDriver in this.Drivers.Values)
            {
                if (pDriver.IsAi)
                {
                    int position = remainingRanks[Singleton<RandomManager>.Instance.Next(remainingRanks.Count - 1)];

                    SetInitialPlayerRank(pDriver.Id, (int)position);

                    remainingRanks.Remove(position);
                }
            }

            // Championship mode ranks with soft scores; other modes do not.
            bool useSoftScores = this is ChampionShipGameMode;

            ComputePlayersRank(useSoftScores, false);
        }

        public override void ComputeVehiclesPositionsOnStartLineBasedOnRank()
        {
            GameObject pStartLine = GameObject.Find("Start");
            foreach (Driver driver in m_drivers.Values)
            {
                RaceScoreData rankData = Singleton<GameConfigurator>.Instance.RankingManager.GetScoreData(driver.Id);
                // Start children are in reverse rank order: rank 0 uses child 7 and rank 7 uses
                // child 0.
                int startRank = 8 - rankData.Rank - 1;
                Transform vehicleStartTransform = RaycastStartPos(pStartLine.transform.GetChild(startRank));
                StartPositions[driver.Id] = vehicleStartTransform;
            }
        }

        /// <summary>
        /// Casts down from 5 units above the slot; on a hit the slot is tilted to the ground normal
        /// and moved onto the hit point. The same transform is changed in place and returned.
        /// </summary>
        private Transform RaycastStartPos(Transform t)
        {
            RaycastHit hit;
            if (Physics.Raycast(t.position + new Vector3(0, 5f, 0), -t.up, out hit))
            {

                // Debug rays stay visible for 500 seconds in the editor: the cast in blue, the
                // surface normal in red.
                Debug.DrawRay(t.position + new Vector3(0, 5f, 0), -t.up, Color.blue, 500f);
                Debug.DrawRay(hit.point, hit.normal, Color.red, 500f);

                t.rotation = Quaternion.FromToRotation(t.up, hit.normal) * t.rotation;
                t.transform.position = hit.point;
            }
            return t;
        }
    }

/// <summary>
/// Orders drivers by remaining distance to the finish, shortest first; the AI manager passed in is
/// not kept.
/// </summary>
internal class RankComparer : IComparer<Tuple<int, Driver>>
{
    public RankComparer(RacingAIManager pAIManager)
    {
        
    }

    public int Compare(Driver driver1, Driver driver2)
    {
        // Never returns 0: equal distances return 1.
        if (driver1.Kart.RaceStats.GetDistToEndOfRace() < driver2.Kart.RaceStats.GetDistToEndOfRace())
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }

    public int Compare(Tuple<int, Driver> x, Tuple<int, Driver> y)
    {
        return Compare(x.Item2, y.Item2);
    }
}
