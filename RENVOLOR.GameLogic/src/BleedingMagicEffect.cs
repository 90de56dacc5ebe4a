using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;

namespace RENVOLOR.GameLogic;

/// <summary>
/// A bleeding: a magic effect which marks its owner as bleeding and takes health from it every second while it lasts.
/// </summary>
public sealed class BleedingMagicEffect : MagicEffect
{
    private readonly CancellationTokenSource bleeding = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="BleedingMagicEffect"/> class and starts the bleeding.
    /// </summary>
    /// <param name="element">The element which marks the target as bleeding.</param>
    /// <param name="definition">The definition of the effect.</param>
    /// <param name="duration">The duration.</param>
    /// <param name="attacker">The attacker who caused the bleeding.</param>
    /// <param name="target">The bleeding target.</param>
    /// <param name="damagePerSecond">The health the target loses every second.</param>
    /// <param name="reportedAttacker">The attacker whose hits the plug-ins learn about; <c>null</c> if the bleeding
    /// reports no hits.</param>
    public BleedingMagicEffect(IElement element, MagicEffectDefinition definition, TimeSpan duration, IAttacker attacker, IAttackable target, float damagePerSecond, IAttacker? reportedAttacker)
        : base(duration, definition, [new ElementWithTarget(element, Stats.IsBleeding)])
    {
        this.EffectTimeOut += _ => new ValueTask(this.bleeding.CancelAsync());
        var plugInManager = reportedAttacker is Player player ? player.GameContext.PlugInManager : null;
        _ = this.BleedAsync(reportedAttacker ?? attacker, target, Math.Max(1, (int)damagePerSecond), plugInManager);
    }

    private async Task BleedAsync(IAttacker attacker, IAttackable target, int damage, RENVOLOR.PlugIns.PlugInManager? plugInManager)
    {
        try
        {
            while (true)
            {
                await Task.Delay(TimeSpan.FromSeconds(1), this.bleeding.Token).ConfigureAwait(false);
                if (!target.IsAlive)
                {
                    return;
                }

                await target.ApplyHitAsync(attacker, new HitInfo(damage, 0, null), plugInManager).ConfigureAwait(false);
            }
        }
        catch (OperationCanceledException)
        {
            // The bleeding ended with the effect.
        }
    }
}
