/*
 * Tracks who holds the crown: a one-second timer runs TickAsync, which keeps an eligible holder,
 * else picks the eligible player with lowest Id, and clears and locks the crown when the siege is
 * not running. Ticks never overlap, and their exceptions are swallowed.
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
/// Represents the authoritative crown holder recalculation loop.
/// </summary>
public sealed class CastleSiegeCrownIntelligence : CastleSiegeNpcIntelligenceBase, IDisposable
{
    private static readonly TimeSpan Interval = TimeSpan.FromSeconds(1);
    private readonly CastleSiegeContext _context;
    private Timer? _timer;
    /// <summary>
    /// Set to 1 during a tick so a timer callback arriving mid-tick returns at once.
    /// </summary>
    private int _tickRunning;
    /// <summary>
    /// Creates crown intelligence.
    /// </summary>
    /// <param name="context">Castle Siege context.</param>
    public CastleSiegeCrownIntelligence(CastleSiegeContext context) => _context = context;
    /// <summary>
    /// Starts one-second crown recalculation.
    /// </summary>
    public override void Start()
    {
        // Repeated Start calls keep the existing timer; the instance travels as timer state.
        _timer ??= new Timer(static value => ((CastleSiegeCrownIntelligence)value!).Tick(), this, Interval, Interval);
    }
    /// <summary>
    /// Stops crown recalculation.
    /// </summary>
    public override void Pause()
    {
        _timer?.Dispose();
        _timer = null;
    }
    /// <summary>
    /// Executes one complete crown tick and dominating-player assignment.
    /// </summary>
    /// <returns>Completion task.</returns>
    public ValueTask TickAsync()
    {
        if (Npc is not CastleSiegeCrown crown) return ValueTask.CompletedTask;
        if (_context.CurrentState != CastleSiegeState.RunsCastleSiege)
        {
            _context.CrownUser = null;
            crown.State = CastleSiegeCrownState.Locked;
            return ValueTask.CompletedTask;
        }
        // Eligible players are alive, within range 1 on the crown's map, and on a side other than
        // Spectator or Unset.
        var candidates = crown.CurrentMap.GetAttackablesInRange(crown.Position, 1).OfType<Player>().Where(player => player.IsAlive && ReferenceEquals(player.CurrentMap, crown.CurrentMap) && _context.GetPlayerJoinSide(player) is CastleSiegeJoinSide side and not CastleSiegeJoinSide.Spectator and not CastleSiegeJoinSide.Unset).ToList();
        var current = _context.CrownUser;
        // Example: holder Id 9 leaves range while Ids 4 and 7 stand nearby, so Id 4 takes the
        // crown; no candidates gives null.
        _context.CrownUser = current is not null && candidates.Contains(current) ? current : candidates.MinBy(static player => player.Id);
        return ValueTask.CompletedTask;
    }
    /// <inheritdoc />
    public void Dispose() => Pause();
    private async Task Tick()
    {
        // A nonzero previous value means a tick is still running, so this one is dropped, not
        // queued.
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
            // Reset in finally so a failed tick does not block later ticks.
            Volatile.Write(ref _tickRunning, 0);
        }
    }
}
