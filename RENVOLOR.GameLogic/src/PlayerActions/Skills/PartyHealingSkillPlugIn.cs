using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Attributes;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.DataModel;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.Views.World;
using RENVOLOR.PlugIns;


namespace RENVOLOR.GameLogic.PlayerActions.Skills;

/// <summary>
/// "Party Healing" master skill of the High Elf: a single target action that
/// heals the target itself and up to three party members standing nearby. Each
/// healed member receives 20 % less than the one healed before it (their pets
/// are not affected). The heal amount is the sum of the skill's own current
/// health power ups, increased by the skill mastery.
/// </summary>
[PlugIn]
[Display(Name = "Party Healing skill",
         Description = "Party Healing (master skill of the High Elf): heals the target and 3 party members around it, 20 % less each time, cool time 10 seconds.")]
[Guid("08A8506B-E491-44DE-B8DC-C079C005F3D2")]
public class PartyHealingSkillPlugIn : CooldownSkillPlugInBase
{
    /// <summary>
    /// Up to three party members besides the target, so at most four recipients per cast.
    /// </summary>
    internal const int ExtraTargets = 3;
    internal const int Range = 3;
    /// <summary>
    /// Each recipient gets 80 % of the previous one: a heal of 100 gives 100, 80, 64 and 51.2.
    /// </summary>
    internal const float NextFactor = 0.8f;

    /// <inheritdoc />
    public override short Key => 426;

    /// <inheritdoc />
    protected override TimeSpan Cooldown => TimeSpan.FromSeconds(10);

    /// <summary>
    /// Determines the recipients: the target itself first, then the active
    /// party members of the target standing in the same map within range. The
    /// nearest party members are healed first.
    /// </summary>
    internal static IReadOnlyList<Player> DetermineTargets(Player target)
    {
        // The target always comes first and gets the full amount, even without a party.
        var result = new List<Player> { target };

        if (target.Party is { } party)
        {
            // The target is excluded because it is already in the list. Ordering before Take keeps
            // the three nearest eligible members.
            result.AddRange(party.PartyList.OfType<Player>()
                                  .Where(p => p != target && p.IsActive() && p.CurrentMap == target.CurrentMap && p.IsInRange(target.Position, Range))
                                  .OrderBy(p => p.GetDistanceTo(target))
                                  .Take(ExtraTargets));
        }

        return result;
    }
    
    /// <summary>
    /// The heal amount of a single recipient: the skill's current health power
    /// ups, increased by the skill mastery.
    /// </summary>
    internal static float GetHealth(Player player, SkillEntry skillEntry)
    {
        float health = 0;
        // A missing skill or magic effect yields no power-ups, so the heal amount is 0.
        foreach (var powerUpDefinition in skillEntry.Skill?.MagicEffectDef?.PowerUpDefinitions.Where(p => p.TargetAttribute == Stats.CurrentHealth) ?? [])
        {
            health += player.Attributes.CreateElement(powerUpDefinition).Value;
        }

        // The mastery value is applied as a percentage on top of the summed power-ups.
        return health * (1 + (skillEntry.CalculateValue() / 100));
    }

    /// <inheritdoc />
    protected override async ValueTask PerformCooledSkillAsync(Player player, IAttackable target, ushort skillId)
    {
        // The caster may be up to two cells beyond the skill's configured range.
        if (target is not Player patient
         || AttackActionValidator.IsIncapacitated(player)
         || player.SkillList?.GetSkill(skillId) is not { } skillEntry
         || skillEntry.Skill is not { } skill
         || !patient.IsActive()
         || !player.IsInRange(patient.Position, skill.Range + 2))
        {
            return;
        }

        // Costs are consumed only after every check has passed, so a rejected request costs
        // nothing.
        if (!await player.TryConsumeForSkillAsync(skillEntry).ConfigureAwait(false))
        {
            return;
        }

        // Computed once from the caster's attributes, not from each recipient's.
        float health = GetHealth(player, skillEntry);
        
        foreach (Player healed in DetermineTargets(patient))
        {
            // Capped at maximum health, so an overheal is lost and does not carry over to the next
            // recipient.
            healed.Attributes[Stats.CurrentHealth] = Math.Min(healed.Attributes[Stats.CurrentHealth] + health, healed.Attributes[Stats.MaximumHealth]);

            await player.ForEachWorldObserverAsync<IShowSkillAnimationPlugIn>(p => p.ShowSkillAnimationAsync(player, healed, skill, true), true)
                        .ConfigureAwait(false);
            // Reduced after the heal, so the first recipient receives the undiminished amount.
            health *= NextFactor;
        }
    }
}
