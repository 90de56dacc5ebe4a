/*
 * Tracks who occupies a switch: a one-second timer runs TickAsync, which writes the occupant to
 * both the switch and the context's SwitchUsers slot for its SwitchIndex. Any side except Unset
 * counts, so spectators qualify too. Ticks never overlap, and their exceptions are swallowed.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.CastleSiege.NPC;
using RENVOLOR.GameLogic.NPC;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RENVOLOR.GameLogic.CastleSiege.Intelligence;
/// <summary>
/// Represents authoritative switch occupant recalculation behavior.
/// </summary>
public sealed class CastleSiegeSwitchIntelligence : CastleSiegeNpcIntelligenceBase, IDisposable
{
    private static readonly TimeSpan Interval = TimeSpan.FromSeconds(1);
    private readonly CastleSiegeContext _context;
    private Timer? _timer;
    /// <summary>
    /// Set to 1 while a tick runs so overlapping timer callbacks return immediately.
    /// </summary>
    private int _tickRunning;

    /// <summary>
    /// Creates switch intelligence.
    /// </summary>
    /// <param name="context">Castle Siege context.</param>
    public CastleSiegeSwitchIntelligence(CastleSiegeContext context)
    {
        _context = context;
    }

    /// <inheritdoc />
    public override void Start()
    {
        // Repeated Start calls keep the existing timer.
        _timer ??= new Timer(static value => ((CastleSiegeSwitchIntelligence)value!).Tick(), this, Interval, Interval);
    }

    /// <inheritdoc />
    public override void Pause()
    {
        // Nulling after disposal lets a later Start create a new timer.
        _timer?.Dispose();
        _timer = null;
    }

    /// <summary>
    /// Executes one switch occupant-validation tick.
    /// </summary>
    /// <returns>Completion task.</returns>
    public ValueTask TickAsync()
    {
        if (Npc is not CastleSiegeSwitch switchNpc) return ValueTask.CompletedTask;
        // Starting at null makes any state other than RunsCastleSiege clear the occupant.
        Player? occupant = null;
        if (_context.CurrentState == CastleSiegeState.RunsCastleSiege)
        {
            var candidates = switchNpc.CurrentMap
                .GetAttackablesInRange(switchNpc.Position, 1)
                .OfType<Player>()
                .Where(player => player.IsAlive && ReferenceEquals(player.CurrentMap, switchNpc.CurrentMap) && _context.GetPlayerJoinSide(player) is not CastleSiegeJoinSide.Unset)
                .ToList();
            var current = switchNpc.Occupant;
            // The present occupant stays while still a candidate; otherwise the lowest Id wins, or
            // null when nobody is in range.
            occupant = current is not null && candidates.Contains(current) ? current : candidates.MinBy(static player => player.Id);
        }

        switchNpc.Occupant = occupant;
        // Written every tick, even if unchanged, so the context mirrors the switch.
        _context.SwitchUsers[switchNpc.SwitchIndex] = occupant;
        return ValueTask.CompletedTask;
    }

    /// <inheritdoc />
    public void Dispose() => Pause();

    private async Task Tick()
    {
        // A nonzero previous value means a tick is still in progress; this callback is skipped.
        if (Interlocked.Exchange(ref _tickRunning, 1) != 0) return;
        try
        {
            await TickAsync().ConfigureAwait(false);
        }
        catch (Exception)
        {
        }
        finally
        {
            // Cleared in finally so an exception does not block later ticks.
            Volatile.Write(ref _tickRunning, 0);
        }
    }
}
