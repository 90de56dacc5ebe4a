/*
 * Holds settings for a periodic invasion event, adding reward amounts, a winner cap and a file
 * name to the inherited schedule; the constructor fills the inherited duration, messages,
 * timetable and spawns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.PeriodicTasks;
using RENVOLOR.Interfaces;

namespace RENVOLOR.GameLogic.PlugIns.InvasionEvents;

public class FindTheGmConfiguration : PeriodicInvasionConfiguration
{
    public string FileName { get; set; } = "renvolor-state.json";

    /// <summary>
    /// These Range bounds apply only when a DataAnnotations validator checks the object, not on
    /// plain assignment.
    /// </summary>
    [Range(0, 1000000)]
    public int RewardCoins { get; set; } = 50;

    public CashShopCoinType RewardCoinType { get; set; }

    [Range(0, 2_000_000_000)]
    public int RewardZen { get; set; } = 500_000;

    [Range(1, 20)]
    public int MaxWinners { get; set; } = 1;

    public FindTheGmConfiguration()
    {
        TaskDuration = TimeSpan.FromMinutes(15);
        PreStartMessageDelay = TimeSpan.FromSeconds(3);
        ForceSingleMap = true;
        StartMessage = "[{mapName}] Find the GM has started! Talk to the hidden GameMaster first to win!";
        EndMessage = "[{mapName}] Find the GM has ended.";

        // The spread copies the generated times into Timetable.
        Timetable = [.. PeriodicTaskConfiguration.GenerateTimeSequence(interval: TimeSpan.FromHours(6), start: new TimeOnly(01, 00))];

        // One spawn entry of count 1, its map chosen by RandomMap from the three listed.
        Mobs =
        [
            new InvasionSpawnConfiguration(
                Monster: 378,
                Count: 1,
                Maps: [0, 3, 2],
                Strategy: SpawnMapStrategy.RandomMap)
        ];
    }
}
