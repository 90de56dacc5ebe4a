namespace RENVOLOR.GameLogic.PlayerActions.Skills;

/// <summary>
/// Base class of a targeted skill plug-in whose skill can be cast again only after its cooldown.
/// A second cast is refused while one is in flight or the cooldown runs.
/// </summary>
public abstract class CooldownSkillPlugInBase : TargetedSkillPluginBase
{
    /// <summary>
    /// Gets the time after a cast in which the skill can't be cast again.
    /// </summary>
    protected abstract TimeSpan Cooldown { get; }

    /// <inheritdoc />
    public override async ValueTask PerformSkillAsync(Player player, IAttackable target, ushort skillId)
    {
        var character = player.SelectedCharacter;
        if (!RealmSkillCooldowns.TryBeginPlugInCast(player.GameContext, character, this.Key, DateTime.UtcNow))
        {
            return;
        }

        DateTime? cooldownUntil = null;
        try
        {
            await this.PerformCooledSkillAsync(player, target, skillId).ConfigureAwait(false);
            cooldownUntil = DateTime.UtcNow + this.Cooldown;
        }
        finally
        {
            RealmSkillCooldowns.CompletePlugInCast(player.GameContext, character, this.Key, cooldownUntil, this.Cooldown);
        }
    }

    /// <summary>
    /// Performs the skill when it isn't cooling down; by default, the player attacks the target with the skill.
    /// </summary>
    /// <param name="player">The player which casts the skill.</param>
    /// <param name="target">The target.</param>
    /// <param name="skillId">The skill id.</param>
    /// <returns>The task.</returns>
    protected virtual async ValueTask PerformCooledSkillAsync(Player player, IAttackable target, ushort skillId)
        => await SkillAttack.AttackAsync(player, target, skillId).ConfigureAwait(false);
}
