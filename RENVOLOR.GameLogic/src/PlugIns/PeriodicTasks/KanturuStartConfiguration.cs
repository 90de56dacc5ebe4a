using RENVOLOR.GameLogic.MiniGames.Kanturu;

namespace RENVOLOR.GameLogic.PlugIns.PeriodicTasks;

/// <summary>
/// The configuration of the <see cref="KanturuStartPlugIn"/>.
/// </summary>
public sealed class KanturuStartConfiguration : PeriodicTaskConfiguration
{
    /// <summary>
    /// Gets or sets the phases of a game, in the order in which they are played.
    /// </summary>
    public List<KanturuPhaseDefinition> Phases { get; set; } = [];

    /// <summary>
    /// Gets a new default configuration: every four hours from 02:00, one hour each.
    /// </summary>
    public static KanturuStartConfiguration Default => new()
    {
        Timetable = GenerateTimeSequence(TimeSpan.FromHours(4), new TimeOnly(2, 0)).ToList(),
        TaskDuration = TimeSpan.FromHours(1),
        PreStartMessageDelay = TimeSpan.FromMinutes(3),
    };
}
