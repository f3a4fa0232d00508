/*
 * Adds four developer console commands to the ConsoleCommand singleton and implements them. They
 * give an item to the first local kart, change the race's lap count, mark all players ready on the
 * kart selection page, and reset Steam achievements. Each handler reads its arguments from
 * ConsoleCommand.Parameters starting at index 1 and reports bad input through the console's
 * WriteLine.
 */
using System;
using UnityEngine;
using Galnovo;

public static class ConsoleCommands
{
    public static void RegisterCommands(bool register)
    {
        // Nothing happens when no console instance exists yet.
        if (!Galnovo.Singleton<ConsoleCommand>.IsInstanced)
        {
            return;
        }
        ConsoleCommand console = Galnovo.Singleton<ConsoleCommand>.Instance;
        // The same register flag is passed to all four calls, so all the commands are handled
        // alike.
        console.RegisterCommand("giveitem", GiveItem, "gives the first local kart an item", "giveitem pie 2", register);
        console.RegisterCommand("setlaps", SetLaps, "sets the race's number of laps", "setlaps 5", register);
        console.RegisterCommand("readyplayers", ReadyPlayers, "sets every player ready in the kart selection", "readyplayers", register);
        console.RegisterCommand("resetachievements", ResetAchievements, "clears the Steam achievements", "resetachievements", register);
    }

    static void GiveItem(ConsoleCommand.Parameters parameters)
    {
        Kart player = Singleton<GameManager>.Instance.GameMode.GetLocalHumanDriver(0).Kart;
        string item;
        if (parameters.Count < 2 || !parameters.GetValue(1, out item))
        {
            Galnovo.Singleton<ConsoleCommand>.Instance.WriteLine("Invalid parameters");
            return;
        }
        // Lowercased so that item names match the case labels however they were typed.
        item = item.ToLower();

        int obstacle;
        if (parameters.Count < 3 || !parameters.GetValue(2, out obstacle))
        {
            // Missing, unparsable and zero values all become 999.
            obstacle = 999;
        }
        if (obstacle == 0)
        {
            obstacle = 999;
        }

        int bonusDirection;
        if (parameters.Count < 4 || !parameters.GetValue(3, out bonusDirection))
        {
            // This default of 1 is then mapped to 0 below, so only an explicit 2 gives direction
            // 1. For example, "giveitem pie" gives obstacle 999 and direction 0, while "giveitem
            // pie 3 2" gives 3 and 1.
            bonusDirection = 1;
        }
        if (bonusDirection == 2)
        {
            bonusDirection = 1;
        }
        else
        {
            bonusDirection = 0;
        }

        switch (item)
        {
            case "lasagna":
            case "1":
                player.GetBonusMgr().SetItem(BonusCategory.LASAGNA, obstacle, bonusDirection, true);
                break;

            case "spring":
            case "2":
                player.GetBonusMgr().SetItem(BonusCategory.SPRING, obstacle, bonusDirection, true);
                break;

            case "pie":
            case "3":
                player.GetBonusMgr().SetItem(BonusCategory.PIE, obstacle, bonusDirection, true);
                break;

            case "auto":
            case "autopie":
            case "autolockpie":
            case "4":
                player.GetBonusMgr().SetItem(BonusCategory.AUTOLOCK_PIE, obstacle, bonusDirection, true);
                break;

            case "diamond":
            case "5":
                player.GetBonusMgr().SetItem(BonusCategory.DIAMOND, obstacle, bonusDirection, true);
                break;

            case "perfume":
            case "6":
                player.GetBonusMgr().SetItem(BonusCategory.PARFUME, obstacle, bonusDirection, true);
                break;

            case "ufo":
            case "7":
                // The UFO is given only while BonusMgr reports it as not in use; otherwise the
                // kart gets PARFUME. Both branches pass 0 instead of the parsed obstacle value.
                if (!Singleton<BonusMgr>.Instance.IsUfoInUse)
                {
                    player.GetBonusMgr().SetItem(BonusCategory.UFO, 0, bonusDirection, true);
                }
                else
                {
                    player.GetBonusMgr().SetItem(BonusCategory.PARFUME, 0, bonusDirection, true);
                }
                break;

            case "nap":
            case "8":
                player.GetBonusMgr().SetItem(BonusCategory.NAP, obstacle, bonusDirection, true);
                break;

            case "magic":
            case "9":
                player.GetBonusMgr().SetItem(BonusCategory.MAGIC, obstacle, bonusDirection, true);
                break;

            default:
                Galnovo.Singleton<ConsoleCommand>.Instance.WriteLine("Item not found");
                break;
        }
    }

    static void SetLaps(ConsoleCommand.Parameters parameters)
    {
        int numberLaps;
        if (parameters.Count < 2 || !parameters.GetValue(1, out numberLaps))
        {
            Galnovo.Singleton<ConsoleCommand>.Instance.WriteLine("Invalid parameters");
            return;
        }
        // Looked up by object name; when no such object exists, only the HUD loop below runs.
        GameObject race = GameObject.Find("Race");

        if (race != null)
        {
            RcRace rcRaceRef = race.GetComponent<RcRace>();
            rcRaceRef.SetRaceNbLap(numberLaps);
        }

        // Each local player's HUD shows the laps completed so far against the new total, for
        // example 2 of 5 after "setlaps 5".
        for (int i = 0; i < Singleton<GameConfigurator>.Instance.NbLocalPlayers; ++i)
        {
            int currentLap = Singleton<GameManager>.Instance.GameMode.GetLocalHumanDriver(i).Kart.RaceStats.GetNbLapCompleted();
            Singleton<GameManager>.Instance.GameMode.GetLocalHumanDriver(i).Hud.Position.UpdateRaceLaps(currentLap, numberLaps);
        }
    }

    static void ReadyPlayers(ConsoleCommand.Parameters parameters)
    {
        if (Galnovo.Singleton<UIManagerBase<PAGE, MenuArray>>.IsInstanced)
        {
            // Acts only when the current menu page is the active kart selection page; on any other
            // page the command does nothing.
            if(MenuManager.CurrentPage == MenuManager.GetCurrentKartSelection())
                Galnovo.Singleton<UIManagerBase<PAGE, MenuArray>>.Instance.GetPage<KartSelectionMenuHDContainer>(MenuManager.GetCurrentKartSelection()).SetAllPlayersReady();
        }
    }

    static void ResetAchievements(ConsoleCommand.Parameters parameters)
    {
        // Achievement ids are built from the loop index, so an enum with three values resets
        // ACH_0, ACH_1 and ACH_2. The ids must follow that numbering.
        for (var i = 0; i < Enum.GetValues(typeof(AllAchievements)).Length; i++)
        {
            (AchievementManager.Instance as AchievementManagerSteam).ResetAchievement("ACH_" + i);
        }
    }
}
