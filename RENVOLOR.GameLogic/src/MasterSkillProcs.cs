/*
 * Rolls and applies status procs (stun, freeze, iced, bleeding, random move) when a player uses a
 * skill. ApplyAsync walks the used skill's replacement chain, looks each skill number up in a
 * fixed table, and rolls a chance for every learned master skill found. Successful rolls go to
 * TryApplyProcAsync, which either builds a bleeding effect or hands off to a generic overload that
 * adds a timed status effect and can stop a walking target. The Blood Howling stats are rolled
 * last, separately from the chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.Views.World;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Hardcoded procs for Luminous Transfusion (339), Hell's Cry (342), Inferno (340), Tornado Sword (343),
/// Chain Lightning (393), Poison Shock (394), Rage Fighter Strength (431), Batch DS reps (463),
/// Gigantic Storm (491), Wings Penetration (494), Wings Mastery III (561, 562),
/// Flame Strike (566), Bloody Scream (462).
/// </summary>
public static class MasterSkillProcs
{
    /// <summary>
    /// These numbers are matched against the configured MagicEffects; if no configured effect has
    /// the number, the proc quietly does nothing.
    /// </summary>
    private const short StunEffectNumber = 61;
    private const short FreezeEffectNumber = 57;
    private const short IcedEffectNumber = 56;
    private const short BleedingEffectNumber = 75;
    private const float BloodHowlingBaseDamage = 400f;
    private const short BloodHowlingSkillNumber = 565;

    internal enum ProcKind { Stun, Freeze, Iced, RandomMove, Bleed, SkillValueBleed }
    /// <summary>
    /// A FixedChance of 0 means the roll uses the learned skill's value as its probability instead.
    /// </summary>
    private sealed record Proc(ProcKind Kind, TimeSpan Duration, float DamagePerSecond = 0f, float StrengthFactor = 0f, float FixedChance = 0f);

    /// <summary>
    /// Keyed by skill number; several skills can share one proc kind, such as the four 2-second
    /// stuns.
    /// </summary>
    private static readonly IReadOnlyDictionary<short, Proc> _procs = new Dictionary<short, Proc>
    {
        [339] = new(ProcKind.Bleed, TimeSpan.FromSeconds(10), StrengthFactor: 0.1f),
        [342] = new(ProcKind.Stun, TimeSpan.FromSeconds(2)),
        [340] = new(ProcKind.Freeze, TimeSpan.FromSeconds(3)),
        [343] = new(ProcKind.Iced, TimeSpan.FromSeconds(5)),
        [393] = new(ProcKind.Freeze, TimeSpan.FromSeconds(3)),
        [394] = new(ProcKind.Stun, TimeSpan.FromSeconds(2)),
        [431] = new(ProcKind.Stun, TimeSpan.FromSeconds(2)),
        [463] = new(ProcKind.Stun, TimeSpan.FromSeconds(2)),
        [491] = new(ProcKind.Freeze, TimeSpan.FromSeconds(3)),
        [494] = new(ProcKind.RandomMove, TimeSpan.Zero),
        [561] = new(ProcKind.Bleed, TimeSpan.FromSeconds(10), DamagePerSecond: 200f),
        [562] = new(ProcKind.Bleed, TimeSpan.FromSeconds(10), DamagePerSecond: 200f),
        [566] = new(ProcKind.Stun, TimeSpan.FromSeconds(2)),
        [462] = new(ProcKind.SkillValueBleed, TimeSpan.FromSeconds(5), FixedChance: 0.3f),
    };

    /// <summary>
    /// Gets or sets the chance roll which is used to decide whether a proc is triggered.
    /// </summary>
    internal static Func<double, bool> RandomChance { get; set; } = chance => Rand.NextRandomBool(chance);

    /// <summary>
    /// Gets the numbers of the skills which have a proc.
    /// </summary>
    internal static IEnumerable<short> ProcSkillNumbers => _procs.Keys;

    /// <summary>
    /// Applies master-skill proc effects when the player uses a skill.
    /// Returns the numbers of the skills whose procs were applied.
    /// </summary>
    public static async ValueTask<IReadOnlyList<short>> ApplyAsync(Player attacker, IAttackable target, SkillEntry skillEntry)
    {
        // Collects the skills whose procs landed, so it can be empty if no roll succeeds.
        var appliedSkillNumbers = new List<short>();

        // Walk the master skill replacement chain, including the base skills
        var skill = skillEntry.Skill;
        // The depth cap bounds the walk even if a replacement chain never reaches null.
        for (var chainDepth = 0; chainDepth < 10 && skill is not null; chainDepth++)
        {
            // A proc fires only if the skill is in the table, the target still lives and the
            // attacker has learned that skill as a master skill.
            if (_procs.TryGetValue(skill.Number, out var proc) && target.IsAlive
                && attacker.SkillList?.GetSkill((ushort)skill.Number) is { Skill.MasterDefinition: not null } learnedSkill)
            {
                var level = learnedSkill.CalculateValue();
                // Skill 462 rolls its fixed 0.3; every other entry rolls with the skill value, so
                // a value of 0.2 gives a 20% chance.
                if (level > 0 && RandomChance(proc.FixedChance > 0 ? proc.FixedChance : (double)level))
                {
                    // For SkillValueBleed the damage per second is the skill value, so a value of
                    // 150 bleeds for 150 each second.
                    var effectiveProc = proc.Kind == ProcKind.SkillValueBleed
                        ? proc with { DamagePerSecond = level }
                        : proc;

                    if (await TryApplyProcAsync(attacker, target, effectiveProc).ConfigureAwait(false))
                    {
                        appliedSkillNumbers.Add(skill.Number);
                    }
                }
            }

            // Moves from a master skill to the skill it replaces, so base skills are checked too.
            skill = skill.MasterDefinition?.ReplacedSkill;
        }
        // Blood Howling damage is 400 × (1 + bonus); a bonus of 0.5 gives 600. It is rolled once
        // per use, after the chain.
        if (attacker.Attributes?[Stats.BloodHowlingChance] is float howlChance && howlChance > 0 && target.IsAlive
            && RandomChance(howlChance) && await TryApplyProcAsync(attacker, target, new(ProcKind.Bleed, TimeSpan.FromSeconds(10), BloodHowlingBaseDamage * (1f + attacker.Attributes[Stats.BloodHowlingBonus])))
                .ConfigureAwait(false))
        {
            // Recorded under the Blood Howling skill number even though no skill entry triggered
            // it.
            appliedSkillNumbers.Add(BloodHowlingSkillNumber);
        }

        return appliedSkillNumbers;
    }

    private static async ValueTask<bool> TryApplyProcAsync(Player attacker, IAttackable target, Proc proc)
    {
        // Stun and freeze also halt a walking target; iced does not.
        switch (proc.Kind)
        {
            case ProcKind.Stun:
                return await TryApplyProcAsync(attacker, target, StunEffectNumber, Stats.IsStunned, proc.Duration, true).ConfigureAwait(false);
            case ProcKind.Freeze:
                return await TryApplyProcAsync(attacker, target, FreezeEffectNumber, Stats.IsFrozen, proc.Duration, true).ConfigureAwait(false);
            case ProcKind.Iced:
                return await TryApplyProcAsync(attacker, target, IcedEffectNumber, Stats.IsIced, proc.Duration).ConfigureAwait(false);
            case ProcKind.Bleed:
            case ProcKind.SkillValueBleed:
                // Bleeding procs build their own effect type so that damage can be dealt over the
                // duration.
                var bleedEffectDefinition = attacker.GameContext.Configuration.MagicEffects.FirstOrDefault(m => m.Number == BleedingEffectNumber);
                if (bleedEffectDefinition is not null
                    && bleedEffectDefinition.PowerUpDefinitions.FirstOrDefault(p => p.TargetAttribute == Stats.IsBleeding) is { } effectPowerUpDefinition)
                {
                    // Bleeding never stacks: a target already bleeding gets no second effect and
                    // the proc counts as failed.
                    if (target.MagicEffectList.ContainsEffect(BleedingEffectNumber))
                    {
                        return false;
                    }

                    // Adds a flat part and a strength part; skill 339 with 2000 total strength
                    // gives 0 + 0.1 × 2000 = 200.
                    var value = proc.DamagePerSecond + proc.StrengthFactor * (attacker.Attributes?[Stats.TotalStrength] ?? 0f);
                    var element = attacker.Attributes.CreateElement(effectPowerUpDefinition);
                    // Only skill-value bleeds pass the attacker as the last argument; the others
                    // pass null.
                    await target.MagicEffectList.AddEffectAsync(new BleedingMagicEffect(element, bleedEffectDefinition, proc.Duration, attacker, target, value, proc.Kind == ProcKind.SkillValueBleed ? attacker : null))
                        .ConfigureAwait(false);
                    return true;
                }
                return false;
            case ProcKind.RandomMove:
                await target.MoveRandomlyAsync().ConfigureAwait(false);
                // A random move always counts as applied.
                return true;
        }

        // Reached only for a proc kind that none of the cases handle.
        return false;
    }

    private static async ValueTask<bool> TryApplyProcAsync(Player attacker, IAttackable target,
        short effectMagicNumber, AttributeDefinition statusAttribute, TimeSpan duration, bool stopIfMoving = false)
    {
        var effectDefinition = attacker.GameContext.Configuration.MagicEffects.FirstOrDefault(m => m.Number == effectMagicNumber);
        // Fails if the effect is not configured, has no power-up on the status attribute, or is
        // already on the target, so effects never stack or refresh.
        if (effectDefinition?.PowerUpDefinitions.FirstOrDefault(p => p.TargetAttribute == statusAttribute) is not { } powerUp
            || target.MagicEffectList.ContainsEffect(effectMagicNumber))
        {
            return false;
        }

        // The power-up element is built from the attacker's attributes, not the target's.
        var element = attacker.Attributes.CreateElement(powerUp);

        await target.MagicEffectList.AddEffectAsync(new MagicEffect(duration, effectDefinition, new[] { new MagicEffect.ElementWithTarget(element, statusAttribute) }))
            .ConfigureAwait(false);

        // A stopped walker would otherwise keep moving on screen; the instant-move notice sends
        // its new resting position to every observer.
        if (stopIfMoving && target is ISupportWalk { IsWalking: true } supportWalk)
        {
            await supportWalk.StopWalkingAsync().ConfigureAwait(false);

            if (supportWalk is IObservable worldObserver)
            {
                await worldObserver.ForEachWorldObserverAsync<IObjectMovedPlugIn>(p => p.ObjectMovedAsync(supportWalk, MoveType.Instant), true)
                    .ConfigureAwait(false);
            }
        }

        return true;
    }
}
