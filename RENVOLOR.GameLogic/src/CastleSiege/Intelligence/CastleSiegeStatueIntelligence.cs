using RENVOLOR.GameLogic.CastleSiege.NPC;
using RENVOLOR.GameLogic.NPC;
using System;
using System.Threading;

namespace RENVOLOR.GameLogic.CastleSiege.Intelligence;
/// <summary>
/// Represents authoritative statue heal behavior.
/// </summary>
public sealed class CastleSiegeStatueIntelligence : CastleSiegeNpcIntelligenceBase, IDisposable
{
    private static readonly TimeSpan RegenerationInterval = TimeSpan.FromSeconds(5);
    private Timer? _regenerateTimer;

    /// <inheritdoc />
    public override void Start()
    {
        // The first heal comes five seconds after Start, then every five seconds. ??= keeps Start
        // idempotent.
        _regenerateTimer ??= new Timer(_ => Regenerate(), null, RegenerationInterval, RegenerationInterval);
    }

    /// <inheritdoc />
    public override void Pause()
    {
        _regenerateTimer?.Dispose();
        _regenerateTimer = null;
    }

    /// <summary>
    /// Applies one statue regeneration tick.
    /// </summary>
    /// <returns>The applied heal amount.</returns>
    public int Regenerate()
    {
        // An NPC that is not a statue heals nothing and reports 0.
        return Npc is CastleSiegeStatue statue ? statue.Regenerate() : 0;
    }

    /// <inheritdoc />
    public void Dispose()
    {
        Pause();
    }
}
