using RENVOLOR.GameLogic.Attributes;

namespace RENVOLOR.GameLogic;

/// <summary>
/// The damage a player takes outside of attacks.
/// </summary>
public partial class Player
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
}
