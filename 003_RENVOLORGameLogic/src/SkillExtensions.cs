using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.GameLogic;

/// <summary>
/// The rules of skills which apply to every skill: what casting costs and which targets a skill may have.
/// </summary>
public static class SkillExtensions
{
    /// <summary>
    /// Consumes what casting the skill costs, e.g. mana and ability; nothing is consumed if one of the costs can't
    /// be paid.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="skillEntry">The skill entry.</param>
    /// <returns><c>true</c> if the costs were paid.</returns>
    public static ValueTask<bool> TryConsumeForSkillAsync(this Player player, SkillEntry skillEntry)
    {
        if (player.Attributes is not { } attributes || skillEntry.Skill is not { } skill)
        {
            return ValueTask.FromResult(false);
        }

        var costs = skill.ConsumeRequirements.Where(r => r.Attribute is not null).ToList();
        if (costs.Any(r => attributes[r.Attribute!] < r.MinimumValue))
        {
            return ValueTask.FromResult(false);
        }

        foreach (var cost in costs)
        {
            attributes[cost.Attribute!] -= cost.MinimumValue;
        }

        return ValueTask.FromResult(true);
    }

    /// <summary>
    /// Determines whether the target may be the target of the skill of the player: a skill for players only hits
    /// players, a skill for party members only the player itself and the members of its party.
    /// </summary>
    /// <param name="target">The target.</param>
    /// <param name="player">The player who casts the skill.</param>
    /// <param name="skill">The skill; without a skill, no restriction applies.</param>
    /// <returns><c>true</c> if the target is allowed.</returns>
    public static bool CheckSkillTargetRestrictions(this IAttackable target, Player player, Skill? skill = null) =>
        skill?.TargetRestriction switch
        {
            SkillTargetRestriction.Player => target is Player,
            SkillTargetRestriction.PartyMemberPlayer => target == player
                || (target is Player other && player.Party is { } party && party.PartyList.Contains(other)),
            _ => true,
        };

    /// <summary>
    /// Gets the base skill of a skill: for a master skill the skill which it replaces, followed down to the skill
    /// which replaces none; otherwise the skill itself.
    /// </summary>
    /// <param name="skill">The skill.</param>
    /// <returns>The base skill.</returns>
    public static Skill GetBaseSkill(this Skill skill)
    {
        var result = skill;
        while (result.MasterDefinition?.ReplacedSkill is { } replaced && replaced != skill)
        {
            result = replaced;
        }

        return result;
    }
}
