/*
 * Computes the shortest allowed interval between attacks for a player and a skill, returned with
 * the speed stat used and its value. Resolve first looks for a configured profile for the skill,
 * then for its base skill. If one is found, that profile's delay, scaling and floor apply.
 * Otherwise the skill's damage type picks the magic or attack settings from the configuration.
 * Both paths read the speed from the player's attributes and use one linear formula: a base delay
 * minus speed times scaling, clamped to a floor.
 */
using System;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Pure resolution of the attack-speed profile and the interval formula.
/// </summary>
internal static class AttackSpeedModel
{
    /// <summary>Resolves the profile and player speed an assail is measured against.</summary>
    internal static AttackSpeedLimit Resolve(SpeedHackDetectConfiguration config, Player player, RENVOLOR.DataModel.Configuration.Skill skill)
    {
        // A matching profile overrides the configuration-level settings completely, including
        // which speed stat is read.
        var profile = FindProfile(config, skill);
        if (profile != null)
        {
            var profileSpeed = GetSpeed(player, profile.SpeedSource);
            return new AttackSpeedLimit(
                GetInterval(profile.BaseDelayMs, profile.ScalingFactor, profile.MinimumIntervalMs, profileSpeed),
                profile.SpeedSource,
                profileSpeed);
        }

        // With no profile, a null skill such as a plain melee hit resolves to AttackSpeed here.
        var speedSource = GetDefaultSpeedSource(skill);
        // All three selections branch on the same source, so the delay, scaling and floor always
        // come from one matching set of settings.
        var baseDelayMs = speedSource == AttackSpeedSource.MagicSpeed
            ? config.MagicSpeedBaseDelayMs
            : config.AttackSpeedBaseDelayMs;
        var scalingFactor = speedSource == AttackSpeedSource.MagicSpeed
            ? config.MagicSpeedScalingFactor
            : config.AttackSpeedScalingFactor;
        var minimumIntervalMs = speedSource == AttackSpeedSource.MagicSpeed
            ? config.MagicSpeedMinIntervalMs
            : config.AttackSpeedMinIntervalMs;
        var speed = GetSpeed(player, speedSource);
        return new AttackSpeedLimit(
            GetInterval(baseDelayMs, scalingFactor, minimumIntervalMs, speed),
            speedSource,
            speed);
    }

    private static AttackSpeedProfile? FindProfile(SpeedHackDetectConfiguration config, RENVOLOR.DataModel.Configuration.Skill skill)
    {
        // The property pattern fails for both a null list and an empty one, so either case ends
        // the search before any loop runs.
        if (skill == null || config.AttackSpeedProfiles is not { Count: > 0 } profiles)
        {
            return null;
        }

        // The first match wins, so when two profiles share a skill id, the earlier one in the list
        // applies.
        foreach (var profile in profiles)
        {
            if (profile.SkillId == skill.Number)
            {
                return profile;
            }
        }

        // Fall back to the profile of the base skill.
        var baseSkill = skill.GetBaseSkill();

        // A skill that is its own base skill was already searched above, so a second scan could
        // not find anything new.
        if (baseSkill.Number == skill.Number)
        {
            return null;
        }

        foreach (var profile in profiles)
        {
            if (profile.SkillId == baseSkill.Number)
            {
                return profile;
            }
        }

        return null;
    }

    private static AttackSpeedSource GetDefaultSpeedSource(RENVOLOR.DataModel.Configuration.Skill skill)
    {
        // A null skill makes the null-conditional yield null, which matches neither damage type
        // and selects AttackSpeed.
        return skill?.DamageType is RENVOLOR.DataModel.Configuration.DamageType.Frostal or RENVOLOR.DataModel.Configuration.DamageType.Magical
            ? AttackSpeedSource.MagicSpeed
            : AttackSpeedSource.AttackSpeed;
    }

    private static double GetSpeed(Player player, AttackSpeedSource speedSource)
    {
        var attributes = player.Attributes;

        // Missing attributes count as speed 0, which gives the longest interval, the full base
        // delay, unless the floor is higher.
        if (attributes is null)
        {
            return 0;
        }

        return speedSource == AttackSpeedSource.MagicSpeed
            ? attributes[RENVOLOR.GameLogic.Attributes.Stats.MagicSpeed]
            : attributes[RENVOLOR.GameLogic.Attributes.Stats.AttackSpeed];
    }

    private static double GetInterval(double baseDelayMs, double scalingFactor, double minimumIntervalMs, double speed)
    {
        // With the profile defaults (450, 1.2, floor 60), speed 200 gives 450 - 240 = 210 ms.
        // Speed 400 gives -30, which is raised to 60.
        var interval = Math.Max(minimumIntervalMs, baseDelayMs - (speed * scalingFactor));
        // Even a zero or negative configured floor still yields at least 1 ms, so the caller's
        // division of elapsed time by this interval stays finite.
        return Math.Max(1, interval);
    }

    internal readonly record struct AttackSpeedLimit(double IntervalMs, AttackSpeedSource SpeedSource, double Speed);
}
