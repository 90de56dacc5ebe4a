using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.CastleSiege;

/// <summary>
/// Runs the castle siege of each game context: loads its siege data once and brings it up to date every period.
/// </summary>
[PlugIn]
[Display(Name = "Castle Siege", Description = "Runs the castle siege after its weekly schedule.")]
[Guid("CFFAC03A-55FA-480A-A781-4C1C3302AA1F")]
public sealed class CastleSiegePlugIn : IPeriodicTaskPlugIn
{
    private readonly ConcurrentDictionary<IGameContext, CastleSiegeContext> contexts = new();

    private int forceStart;

    /// <summary>
    /// Gets the castle siege of the game context.
    /// </summary>
    /// <param name="gameContext">The game context.</param>
    /// <returns>The siege context; <c>null</c> if the siege of the game context is not loaded (yet).</returns>
    public CastleSiegeContext? GetContext(IGameContext gameContext) => this.contexts.GetValueOrDefault(gameContext);

    /// <inheritdoc />
    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        if (gameContext.Configuration.CastleSiegeConfiguration is not { Enabled: true } configuration)
        {
            return;
        }

        if (!this.contexts.TryGetValue(gameContext, out var context))
        {
            context = await CastleSiegeContext.LoadAsync(gameContext, configuration).ConfigureAwait(false);
            context = this.contexts.GetOrAdd(gameContext, context);
        }

        var utcNow = context.Clock.GetUtcNow().UtcDateTime;
        if (Interlocked.Exchange(ref this.forceStart, 0) == 1 && context.CurrentState != CastleSiegeState.Siege)
        {
            await context.ForceStartAsync(utcNow).ConfigureAwait(false);
        }

        await context.UpdateAsync(utcNow).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public void ForceStart() => Interlocked.Exchange(ref this.forceStart, 1);
}
