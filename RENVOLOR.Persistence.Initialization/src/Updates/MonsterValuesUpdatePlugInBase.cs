using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;
using RENVOLOR.GameLogic.Attributes;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// A single monster value changed from its default value to a main version value.
/// </summary>
/// <param name="Monster">The monster number.</param>
/// <param name="Value">The changed value.</param>
/// <param name="Old">The provided low default value.</param>
/// <param name="New">The main version value.</param>
public readonly record struct MonsterValueChange(
    short Monster,
    MonsterValue Value,
    float Old,
    float New)
{
    /// <summary>
    /// Values closer than this count as equal. A stored 12.005 still matches an expected 12, so
    /// float error from storage doesn't block a change.
    /// </summary>
    private const float Tolerance = 0.01f;

    /// <summary>
    /// Gets the attribute which holds the given value, or <c>null</c> if it is a property of the monster definition.
    /// </summary>
    public static AttributeDefinition? AttributeOf(MonsterValue value) => value switch
    {
        MonsterValue.Level => Stats.Level,
        MonsterValue.MaximumHealth => Stats.MaximumHealth,
        MonsterValue.MinimumDamage => Stats.MinimumPhysBaseDmg,
        MonsterValue.MaximumDamage => Stats.MaximumPhysBaseDmg,
        MonsterValue.Defense => Stats.DefenseBase,
        MonsterValue.AttackRate => Stats.AttackRatePvm,
        MonsterValue.DefenseRate => Stats.DefenseRatePvm,
        MonsterValue.IceResistance => Stats.IceResistance,
        MonsterValue.PoisonResistance => Stats.PoisonResistance,
        MonsterValue.LightningResistance => Stats.LightningResistance,
        MonsterValue.FireResistance => Stats.FireResistance,
        MonsterValue.WaterResistance => Stats.WaterResistance,
        _ => null,
    };

    /// <summary>
    /// Gets the current value of the monster, or <see cref="float.NaN"/> if its attribute is missing.
    /// </summary>
    public static float Get(MonsterDefinition monster, MonsterValue value)
    {
        // Values backed by an attribute are read from the attribute list. All others fall through
        // to the definition properties below.
        var attribute = AttributeOf(value);
        if (attribute is not null)
        {
            var monsterAttribute = monster.Attributes.FirstOrDefault(a => a.AttributeDefinition?.Id == attribute.Id);
            // A missing attribute yields NaN, so a change whose Old is NaN applies only where the
            // attribute is absent.
            if (monsterAttribute is null)
                return float.NaN;

            // Resistances are stored as fractions of 255 but compared on the 0–255 scale, so a
            // stored 20/255 reads back as 20. Rounding hides the float error of that division.
            return IsResistance(value) ? MathF.Round(monsterAttribute.Value * 255f) : monsterAttribute.Value;
        }

        return value switch
        {
            MonsterValue.Attribute => monster.Attribute,
            MonsterValue.MoveRange => monster.MoveRange,
            MonsterValue.AttackRange => monster.AttackRange,
            MonsterValue.ViewRange => monster.ViewRange,
            MonsterValue.MoveDelay => (float)monster.MoveDelay.TotalMilliseconds,
            MonsterValue.AttackDelay => (float)monster.AttackDelay.TotalMilliseconds,
            MonsterValue.RespawnDelay => (float)monster.RespawnDelay.TotalSeconds,
            _ => throw new ArgumentOutOfRangeException(nameof(value), value, null),
        };
    }

    /// <summary>
    /// Sets the value of the monster. <see cref="float.NaN"/> removes an attribute value.
    /// </summary>
    public static void Set(MonsterDefinition monster, MonsterValue value, float newValue, IContext context, GameConfiguration gameConfiguration)
    {
        var attribute = AttributeOf(value);
        if (attribute is not null)
        {
            var monsterAttribute = monster.Attributes.FirstOrDefault(a => a.AttributeDefinition?.Id == attribute.Id);
            // A new value of NaN deletes the attribute instead of storing NaN, and an absent
            // attribute stays absent.
            if (float.IsNaN(newValue))
            {
                if (monsterAttribute is not null)
                    monster.Attributes.Remove(monsterAttribute);

                return;
            }

            if (monsterAttribute is null)
            {
                // A missing attribute is created. Its GUID comes from the monster number and the
                // attribute definition's id, so the same monster and attribute always get the same
                // id.
                monsterAttribute = context.CreateNew<MonsterAttribute>();
                monsterAttribute.AttributeDefinition = attribute.GetPersistent(gameConfiguration);
                GuidHelper.SetGuid(monsterAttribute, monster.Number, GuidHelper.ExtractFirstTwoBytes(monsterAttribute.AttributeDefinition!.Id));
                monster.Attributes.Add(monsterAttribute);
            }

            // This is the inverse of the scaling in Get: a resistance of 20 is stored as about
            // 0.0784.
            monsterAttribute.Value = IsResistance(value) ? newValue / 255f : newValue;
            return;
        }

        switch (value)
        {
            case MonsterValue.Attribute:
                // These casts drop the fraction, so 3.9 becomes 3. New values for these should
                // therefore be whole numbers.
                monster.Attribute = (byte)newValue;
                break;
            case MonsterValue.MoveRange:
                monster.MoveRange = (byte)newValue;
                break;
            case MonsterValue.AttackRange:
                monster.AttackRange = (byte)newValue;
                break;
            case MonsterValue.ViewRange:
                monster.ViewRange = (short)newValue;
                break;
            case MonsterValue.MoveDelay:
                // Delays use the same units as Get: milliseconds for move and attack delay,
                // seconds for respawn delay.
                monster.MoveDelay = TimeSpan.FromMilliseconds(newValue);
                break;
            case MonsterValue.AttackDelay:
                monster.AttackDelay = TimeSpan.FromMilliseconds(newValue);
                break;
            case MonsterValue.RespawnDelay:
                monster.RespawnDelay = TimeSpan.FromSeconds(newValue);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(value), value, null);
        }
    }

    /// <summary>
    /// Determines whether the monster still has the old value.
    /// </summary>
    public bool HasOldValue(MonsterDefinition monster) => SameValue(Get(monster, Value), Old);

    /// <summary>
    /// Determines whether the monster already has the new value.
    /// </summary>
    public bool HasNewValue(MonsterDefinition monster) => SameValue(Get(monster, Value), New);

    /// <summary>
    /// Applies the change if the monster exists and still has the old value.
    /// </summary>
    /// <returns><c>true</c>, if the value was changed.</returns>
    public bool ApplyTo(IContext context, GameConfiguration gameConfiguration)
    {
        var number = Monster;
        var monster = gameConfiguration.Monsters.FirstOrDefault(m => m.Number == number);
        // An unknown monster number, or a value the host already changed, is left alone. After a
        // change the value equals New, so a repeated run finds no old value and does nothing.
        if (monster is null || !HasOldValue(monster))
            return false;

        Set(monster, Value, New, context, gameConfiguration);
        return true;
    }

    private static bool IsResistance(MonsterValue value) => value is MonsterValue.IceResistance
        or MonsterValue.PoisonResistance
        or MonsterValue.LightningResistance
        or MonsterValue.FireResistance
        or MonsterValue.WaterResistance;

    private static bool SameValue(float a, float b)
    {
        // NaN never equals NaN under ==. The case where both values are missing is therefore
        // handled explicitly and counts as the same value.
        if (float.IsNaN(a))
            return float.IsNaN(b);

        return !float.IsNaN(b) && Math.Abs(a - b) < Tolerance;
    }
}

/// <summary>
/// Applies explicit monster value changes for an already initialized database.
/// </summary>
/// <remarks>
/// A value is only changed when it still matches its low default value.
/// </remarks>
public abstract class MonsterValuesUpdatePlugInBase : UpdatePlugInBase
{
    /// <summary>
    /// Gets the explicit monster value changes.
    /// </summary>
    public abstract IReadOnlyList<MonsterValueChange> Changes { get; }

    /// <inheritdoc />
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;

    /// <inheritdoc />
    public override bool IsMandatory => true;

    /// <inheritdoc />
    public override bool RunsOnNewDatabase => true;

    /// <inheritdoc />
    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // Changes run in list order and their results are ignored. A later change whose Old equals
        // an earlier change's New on the same value applies on top of it.
        foreach (var change in Changes)
            change.ApplyTo(context, gameConfiguration);

        return ValueTask.CompletedTask;
    }
}
