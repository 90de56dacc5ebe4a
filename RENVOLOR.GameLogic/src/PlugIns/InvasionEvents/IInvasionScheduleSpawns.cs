namespace RENVOLOR.GameLogic.PlugIns.InvasionEvents;

/// <summary>
/// The active invasion spawns a schedule contributes in addition to the configured ones, for
/// special weeks which should not change the stored schedule.
/// </summary>
internal interface IInvasionScheduleSpawns
{
    /// <summary>
    /// This takes the context, so the spawns may differ from call to call.
    /// </summary>
    IReadOnlyList<InvasionSpawnConfiguration> ActiveSpawns(IGameContext context);
}
