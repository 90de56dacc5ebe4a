using RENVOLOR.GameLogic.Attributes;

namespace RENVOLOR.GameLogic;

/// <summary>
/// The damage a player takes outside of attacks.
/// </summary>
public partial class Player : IObservable
{
    /// <summary>
    /// Kills the living player at once, e.g. in a closing zone; the plug-ins learn about the kill.
    /// </summary>
    /// <param name="killer">The killer, if any; otherwise the player itself.</param>
    /// <returns>The task.</returns>
    public async ValueTask KillInstantlyAsync(IAttacker? killer = null)
    {
        if (this.IsAlive)
        {
            var health = (int)Math.Ceiling(this.Attributes![Stats.CurrentHealth]);
            await this.ApplyHitAsync(killer ?? this, new HitInfo(health, 0, null), this.GameContext.PlugInManager).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Applies poison damage to the player: it lowers the health, not the shield.
    /// </summary>
    /// <param name="attacker">The attacker who poisoned the player.</param>
    /// <param name="damage">The damage.</param>
    /// <returns>The task.</returns>
    public async ValueTask ApplyPoisonDamageAsync(IAttacker attacker, uint damage)
    {
        await this.ApplyHitAsync(attacker, new HitInfo((int)damage, 0, null), this.GameContext.PlugInManager).ConfigureAwait(false);
    }

    /// <summary>
    /// Burns a share of the current shield of the player.
    /// </summary>
    /// <param name="attacker">The player who burns the shield.</param>
    /// <param name="percent">The share of the shield which burns, in percent (0 to 100).</param>
    /// <returns>The burned shield.</returns>
    public ValueTask<int> BurnShieldAsync(Player attacker, int percent)
    {
        if (!this.IsAlive || this.Attributes is not { } attributes)
        {
            return ValueTask.FromResult(0);
        }

        var burned = (int)(attributes[Stats.CurrentShield] * Math.Clamp(percent, 0, 100) / 100);
        attributes[Stats.CurrentShield] -= burned;
        return ValueTask.FromResult(burned);
    }
}
