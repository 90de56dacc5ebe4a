using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Attributes;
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

    /// <summary>
    /// Calculates the value of a master skill at the level of the entry, by the value formula of its master
    /// definition, in which <c>level</c> stands for the level; 0 for a skill without master definition or formula.
    /// </summary>
    /// <param name="skillEntry">The skill entry.</param>
    /// <returns>The value.</returns>
    public static float CalculateValue(this SkillEntry skillEntry)
    {
        if (skillEntry.Skill?.MasterDefinition?.ValueFormula is not { Length: > 0 } formula)
        {
            return 0;
        }

        return (float)FormulaEvaluator.Evaluate(formula, skillEntry.Level);
    }

    /// <summary>
    /// Creates the power-ups of the magic effect of the skill from the attributes of the player and keeps them,
    /// with the effect's duration, in the skill entry.
    /// </summary>
    /// <param name="player">The player who casts the skill.</param>
    /// <param name="skillEntry">The skill entry.</param>
    public static void CreateMagicEffectPowerUp(this Player player, SkillEntry skillEntry)
    {
        if (skillEntry.Skill?.MagicEffectDef is not { } definition)
        {
            return;
        }

        var attributes = player.Attributes;
        skillEntry.PowerUps = definition.PowerUpDefinitions.Where(p => p.TargetAttribute is not null)
            .Select(p => (p.TargetAttribute!, attributes.CreateElement(p))).ToList();
        skillEntry.PowerUpsPvp = definition.PowerUpDefinitionsPvp is { Count: > 0 } pvp
            ? pvp.Where(p => p.TargetAttribute is not null).Select(p => (p.TargetAttribute!, attributes.CreateElement(p))).ToList()
            : skillEntry.PowerUps;
        skillEntry.PowerUpDuration = definition.Duration is { } duration ? attributes.CreateElement(duration) : null;
        skillEntry.PowerUpDurationPvp = definition.DurationPvp is { } durationPvp ? attributes.CreateElement(durationPvp) : skillEntry.PowerUpDuration;
    }

    /// <summary>
    /// Applies the magic effect of the skill, with the power-ups kept in the skill entry, to the target: the
    /// player-versus-player ones when the target is a player.
    /// </summary>
    /// <param name="target">The target.</param>
    /// <param name="player">The player who casts the skill.</param>
    /// <param name="skillEntry">The skill entry.</param>
    /// <returns>The task.</returns>
    public static async ValueTask ApplyMagicEffectAsync(this IAttackable target, Player player, SkillEntry skillEntry)
    {
        if (skillEntry.Skill?.MagicEffectDef is not { } definition)
        {
            return;
        }

        if (skillEntry.PowerUps is null)
        {
            player.CreateMagicEffectPowerUp(skillEntry);
        }

        var pvp = target is Player;
        var powerUps = (pvp ? skillEntry.PowerUpsPvp : skillEntry.PowerUps) ?? [];
        var duration = (pvp ? skillEntry.PowerUpDurationPvp : skillEntry.PowerUpDuration) is { Value: > 0 } seconds
            ? TimeSpan.FromSeconds(seconds.Value)
            : Timeout.InfiniteTimeSpan;
        var effect = new MagicEffect(duration, definition, powerUps.Select(p => new MagicEffect.ElementWithTarget(p.Item2, p.Item1)));
        await target.MagicEffectList.AddEffectAsync(effect).ConfigureAwait(false);
    }

    /// <summary>
    /// Creates the element of a power-up definition, whose value may depend on other attributes of the system.
    /// </summary>
    /// <param name="attributes">The attribute system.</param>
    /// <param name="powerUpDefinition">The power-up definition.</param>
    /// <returns>The element.</returns>
    public static IElement CreateElement(this IAttributeSystem attributes, PowerUpDefinition powerUpDefinition) =>
        attributes.CreateElement(powerUpDefinition.Boost ?? throw new ArgumentException("The power-up has no boost value.", nameof(powerUpDefinition)));

    /// <summary>
    /// Creates the element of a power-up value: its constant value plus its values related to other attributes.
    /// </summary>
    /// <param name="attributes">The attribute system.</param>
    /// <param name="value">The power-up value.</param>
    /// <returns>The element.</returns>
    public static IElement CreateElement(this IAttributeSystem attributes, PowerUpDefinitionValue value)
    {
        IElement constant = value.ConstantValue is { } constantValue
            ? new ConstantElement(constantValue.Value, constantValue.AggregateType)
            : new ConstantElement(value.Value, value.AggregateType);
        if (value.RelatedValues is not { Count: > 0 } relatedValues)
        {
            return constant;
        }

        var elements = relatedValues.Select(relationship => (IElement)new AttributeRelationshipElement(
                [attributes.GetOrCreateAttribute(relationship.InputAttribute!)],
                relationship.OperandAttribute is { } operand ? attributes.GetOrCreateAttribute(operand) : new ConstantElement(relationship.InputOperand),
                relationship.InputOperator))
            .Prepend(constant)
            .ToArray();
        return new Attributes.ItemAwareAttributeSystem.SumElement(elements, constant.AggregateType, value.MaximumValue);
    }
}
