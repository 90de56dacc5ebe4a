using RENVOLOR.GameLogic.PlugIns;

namespace RENVOLOR.GameLogic.PlayerActions.Skills;

/// <summary>
/// Base class of a plug-in which performs one targeted skill, identified by its skill number.
/// </summary>
public abstract class TargetedSkillPluginBase : ITargetedSkillPlugin
{
    /// <summary>
    /// Gets the number of the skill this plug-in performs.
    /// </summary>
    public abstract short Key { get; }

    /// <inheritdoc />
    public abstract ValueTask PerformSkillAsync(Player player, IAttackable target, ushort skillId);
}
