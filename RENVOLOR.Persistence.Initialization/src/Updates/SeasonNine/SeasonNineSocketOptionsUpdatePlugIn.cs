/*
 * Rewrites level-dependent values of selected socket options to their season-nine numbers. Each
 * entry in Changes names a socket sub-option type, an option number, a target attribute and a
 * level, along with the expected current value and the new value. ApplySeasonNineAsync collects
 * all socket-type options from the item option definitions once. Then, for each entry, it replaces
 * a matching constant boost only while that boost still equals the old value. The update declares
 * a dependency on SocketShieldProtectionUpdatePlugIn's GUID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates.SeasonNine;

[PlugIn]
[Display(
    Name = nameof(PlugInResources.SeasonNineSocketOptionsUpdatePlugIn_Name),
    Description = nameof(PlugInResources.SeasonNineSocketOptionsUpdatePlugIn_Description),
    ResourceType = typeof(PlugInResources)
)]
[Guid("C93D6E42-7AF4-4B8D-93F5-9EAE406F3003")]
public class SeasonNineSocketOptionsUpdatePlugIn : SeasonNineUpdatePlugInBase
{
    /// <summary>
    /// Each entry reads as sub-option type, option number, target attribute, level, old value, new
    /// value. For example, the first entry moves level 5 of defense option 2 on
    /// Stats.ShieldItemDefenseIncrease from 0.2 to 0.3. Restore options 4 and 5 get one entry for
    /// each level from 1 to 5.
    /// </summary>
    private static readonly SocketLevelChange[] Changes =
    {
        new(
            SocketSubOptionType.DefenseOption,
            2,
            Stats.ShieldItemDefenseIncrease,
            5,
            0.2F,
            0.3F),
        new(
            SocketSubOptionType.RestoreOption,
            4,
            Stats.MaximumAbility,
            1,
            25F,
            50F),
        new(
            SocketSubOptionType.RestoreOption,
            4,
            Stats.MaximumAbility,
            2,
            30F,
            70F),
        new(
            SocketSubOptionType.RestoreOption,
            4,
            Stats.MaximumAbility,
            3,
            35F,
            90F),
        new(
            SocketSubOptionType.RestoreOption,
            4,
            Stats.MaximumAbility,
            4,
            40F,
            110F),
        new(
            SocketSubOptionType.RestoreOption,
            4,
            Stats.MaximumAbility,
            5,
            50F,
            130F),
        new(
            SocketSubOptionType.RestoreOption,
            5,
            Stats.AbilityRecoveryAbsolute,
            1,
            3F,
            5F),
        new(
            SocketSubOptionType.RestoreOption,
            5,
            Stats.AbilityRecoveryAbsolute,
            2,
            5F,
            7F),
        new(
            SocketSubOptionType.RestoreOption,
            5,
            Stats.AbilityRecoveryAbsolute,
            3,
            7F,
            9F),
        new(
            SocketSubOptionType.RestoreOption,
            5,
            Stats.AbilityRecoveryAbsolute,
            4,
            10F,
            11F),
        new(
            SocketSubOptionType.RestoreOption,
            5,
            Stats.AbilityRecoveryAbsolute,
            5,
            15F,
            13F)
    };

    public SeasonNineSocketOptionsUpdatePlugIn()
    {
    }

    internal SeasonNineSocketOptionsUpdatePlugIn(
        System.Func<bool> isSeasonNine)
        : base(isSeasonNine)
    {
    }

    public override string Name
        => PlugInResources.SeasonNineSocketOptionsUpdatePlugIn_Name;

    public override string Description
        => PlugInResources.SeasonNineSocketOptionsUpdatePlugIn_Description;

    public override System.DateTime CreatedAt
        => new(2026, 11, 21, 23, 30, 0, System.DateTimeKind.Utc);

    public override
        System.Collections.Generic.IEnumerable<UpdateDependency>
        DependsOn
        => new UpdateDependency[]
        {
            typeof(SocketShieldProtectionUpdatePlugIn).GUID
        };

    protected override ValueTask ApplySeasonNineAsync(
        IContext context,
        GameConfiguration gameConfiguration)
    {
        // Materialized once, so each Changes entry filters this list instead of re-scanning every
        // item option definition. Only options of type ItemOptionTypes.SocketOption are kept.
        var increasableOptions = gameConfiguration.ItemOptions
            .SelectMany(o => o.PossibleOptions)
            .Where(o => o.OptionType == ItemOptionTypes.SocketOption)
            .ToList();

        foreach (SocketLevelChange change in Changes)
        {
            // An option matches on its sub-option type cast to int and on its number. Among its
            // level options, only those at the entry's level whose power-up targets the entry's
            // attribute are visited. A level with no power-up definition yields null and does not
            // match.
            foreach (ItemOptionOfLevel optionOfLevel in
                increasableOptions
                    .Where(o =>
                        o.SubOptionType == (int)change.SubType &&
                        o.Number == change.OptionNumber)
                    .SelectMany(o => o.LevelDependentOptions)
                    .Where(l =>
                        l.Level == change.Level &&
                        l.PowerUpDefinition?.TargetAttribute ==
                        change.TargetAttribute))
            {
                SimpleElement? boost =
                    optionOfLevel.PowerUpDefinition?.Boost?.ConstantValue;

                // Floats are compared within a 0.0001 tolerance rather than with ==. A boost
                // without a constant value is skipped. A value already at the new number or edited
                // by hand does not match, so reruns leave it unchanged.
                if (boost is not null &&
                    Math.Abs(boost.Value - change.OldValue) < 0.0001F)
                {
                    boost.Value = change.NewValue;
                }
            }
        }

        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Plain value description of one level change, matched against the configuration only when the
    /// update is applied.
    /// </summary>
    private readonly record struct SocketLevelChange(
        SocketSubOptionType SubType,
        int OptionNumber,
        AttributeDefinition TargetAttribute,
        int Level,
        float OldValue,
        float NewValue);
}
