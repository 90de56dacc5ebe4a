using RENVOLOR.GameLogic.PlugIns.PeriodicTasks;

namespace RENVOLOR.GameLogic.PlugIns.InvasionEvents;

/// <summary>
/// The default configurations of the invasions; each access gives a new instance.
/// </summary>
public static class InvasionConfigurationDefaults
{
    /// <summary>
    /// Gets the default of the golden invasion: the golden monsters on Lorencia, Noria and Devias, every four hours.
    /// </summary>
    public static PeriodicInvasionConfiguration Golden => new()
    {
        Timetable = [.. PeriodicTaskConfiguration.GenerateTimeSequence(TimeSpan.FromHours(4), new TimeOnly(2, 0))],
        TaskDuration = TimeSpan.FromMinutes(10),
        Mobs =
        [
            new(InvasionMonsters.GoldenBudgeDragon, 5, [InvasionMaps.Lorencia, InvasionMaps.Noria, InvasionMaps.Devias], SpawnMapStrategy.AllMaps),
            new(InvasionMonsters.GoldenGoblin, 3, [InvasionMaps.Lorencia, InvasionMaps.Noria, InvasionMaps.Devias], SpawnMapStrategy.AllMaps),
            new(InvasionMonsters.GoldenSoldier, 3, [InvasionMaps.Devias, InvasionMaps.Noria]),
            new(InvasionMonsters.GoldenTitan, 1, [InvasionMaps.Devias, InvasionMaps.Noria]),
            new(InvasionMonsters.GoldenDragon, 1, [InvasionMaps.Lorencia, InvasionMaps.Noria, InvasionMaps.Devias]),
            new(InvasionMonsters.GoldenLizardKing, 1, [InvasionMaps.Atlans]),
            new(InvasionMonsters.GoldenVepar, 3, [InvasionMaps.Atlans]),
            new(InvasionMonsters.GoldenTantallos, 1, [InvasionMaps.Tarkan]),
            new(InvasionMonsters.GoldenWheel, 3, [InvasionMaps.Tarkan]),
        ],
    };

    /// <summary>
    /// Gets the default of the red dragon invasion: red dragons on one of Lorencia, Noria and Devias, every six hours.
    /// </summary>
    public static PeriodicInvasionConfiguration RedDragon => new()
    {
        Timetable = [.. PeriodicTaskConfiguration.GenerateTimeSequence(TimeSpan.FromHours(6), new TimeOnly(4, 0))],
        TaskDuration = TimeSpan.FromMinutes(10),
        Mobs = [new(InvasionMonsters.RedDragon, 5, [InvasionMaps.Lorencia, InvasionMaps.Noria, InvasionMaps.Devias])],
    };

    /// <summary>
    /// Gets the default of the white wizard invasion: the white wizard with his ogres on one of Lorencia, Noria and
    /// Devias, every six hours.
    /// </summary>
    public static PeriodicInvasionConfiguration WhiteWizard => new()
    {
        Timetable = [.. PeriodicTaskConfiguration.GenerateTimeSequence(TimeSpan.FromHours(6), new TimeOnly(1, 0))],
        TaskDuration = TimeSpan.FromMinutes(10),
        ForceSingleMap = true,
        Mobs =
        [
            new(InvasionMonsters.WhiteWizard, 1, [InvasionMaps.Lorencia, InvasionMaps.Noria, InvasionMaps.Devias]),
            new(InvasionMonsters.DestructiveOgreSoldier, 10, [InvasionMaps.Lorencia, InvasionMaps.Noria, InvasionMaps.Devias]),
            new(InvasionMonsters.DestructiveOgreArcher, 10, [InvasionMaps.Lorencia, InvasionMaps.Noria, InvasionMaps.Devias]),
        ],
    };

    /// <summary>
    /// Gets the default of the rabbit invasion: strange and hideous rabbits on Lorencia, Noria and Devias.
    /// </summary>
    public static PeriodicInvasionConfiguration Rabbits => new()
    {
        Timetable = [.. PeriodicTaskConfiguration.GenerateTimeSequence(TimeSpan.FromHours(8), new TimeOnly(3, 0))],
        TaskDuration = TimeSpan.FromMinutes(10),
        Mobs =
        [
            new(InvasionMonsters.StrangeRabbit, 10, [InvasionMaps.Lorencia, InvasionMaps.Noria, InvasionMaps.Devias], SpawnMapStrategy.AllMaps),
            new(InvasionMonsters.HideousRabbit, 5, [InvasionMaps.Lorencia, InvasionMaps.Noria, InvasionMaps.Devias], SpawnMapStrategy.AllMaps),
        ],
    };

    /// <summary>
    /// Gets the default of the snowman invasion: transformed snowmen and the cursed Santa on one of Lorencia, Noria
    /// and Devias.
    /// </summary>
    public static PeriodicInvasionConfiguration Snowmen => new()
    {
        Timetable = [.. PeriodicTaskConfiguration.GenerateTimeSequence(TimeSpan.FromHours(8), new TimeOnly(5, 0))],
        TaskDuration = TimeSpan.FromMinutes(10),
        Mobs =
        [
            new(InvasionMonsters.CursedSanta, 1, [InvasionMaps.Lorencia, InvasionMaps.Noria, InvasionMaps.Devias]),
            new(InvasionMonsters.CursedGoblin, 5, [InvasionMaps.Lorencia, InvasionMaps.Noria, InvasionMaps.Devias]),
        ],
    };
}
