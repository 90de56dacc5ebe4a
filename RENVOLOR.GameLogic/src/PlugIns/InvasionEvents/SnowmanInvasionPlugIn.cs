using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.InvasionEvents;

/// <summary>
/// A timed invasion that spawns the Cursed Santa Claus (Monster 476) and the Cursed Goblins
/// (Monster 466) on a configurable schedule. The plugin is disabled by default.
/// </summary>
[PlugIn]
[Display(
    Name = "Snowman Invasion",
    Description = "Spawns Transformed Snowmen and Cursed Santa on a schedule (OFF by default).")]
[Guid("9E3B61C4-12D7-4F8A-8B53-41C7D0E29A15")]
public sealed class SnowmanInvasionPlugIn : BaseInvasionPlugIn<PeriodicInvasionConfiguration>, ISupportDefaultCustomConfiguration, IDisabledByDefault
{
    /// <summary>
    /// The monster named in the spawn announcement: the Cursed Santa Claus.
    /// </summary>
    protected override ushort? AnnouncedMonsterId => 476;

    /// <summary>
    /// This object is what the plugin offers as its default custom configuration; the schedule and
    /// maps come from InvasionConfigurationDefaults.Snowmen.
    /// </summary>
    public object CreateDefaultConfig() => InvasionConfigurationDefaults.Snowmen;

    /// <summary>
    /// Returns the definition the spawned NPC actually uses: the monster's own definition when
    /// it is a monster with attributes, otherwise a monster definition derived from it with
    /// fixed combat stats and the original drop item groups.
    /// </summary>
    protected override MonsterDefinition? ResolveMonsterDefinition(IGameContext gameContext, ushort monsterId)
    {
        // Without a base definition there are no designation or drop groups to build on, so
        // nothing is spawned from this method.
        var baseDefinition = base.ResolveMonsterDefinition(gameContext, monsterId);
        if (baseDefinition is null)
        {
            return null;
        }

        // A real monster that already carries attributes is used as configured, so its stats
        // override the fixed values below.
        if (baseDefinition.ObjectKind == NpcObjectKind.Monster && baseDefinition.Attributes.Count > 0)
        {
            return baseDefinition;
        }

        // Only 477 and 476 get their own values. Any other id takes the last branch of each
        // choice, which gives the weakest stats and one drop.
        var isTransformed = monsterId == 477;
        var isSanta = monsterId == 476;
        // A new definition is built so the base definition is never modified. It keeps the base
        // number and designation.
        var definition = new MonsterDefinition
        {
            Number = baseDefinition.Number,
            Designation = baseDefinition.Designation,
            ObjectKind = NpcObjectKind.Monster,
            MoveRange = (byte)(isSanta ? 3 : 4),
            AttackRange = 2,
            ViewRange = isSanta ? (short)5 : (short)6,
            MoveDelay = TimeSpan.FromMilliseconds(isSanta ? 400 : 450),
            AttackDelay = TimeSpan.FromMilliseconds(isSanta ? 1800 : 1500),
            RespawnDelay = TimeSpan.FromSeconds(10),
            Attribute = 2,
            NumberOfMaximumItemDrops = isTransformed ? 2 : 1,
        };

        (AttributeDefinition Attribute, float Value)[] combatStats =
        [
            // The Cursed Santa is the stronger of the two; the Transformed Snowman may drop up
            // to two items, every other monster one.
            (Stats.Level, isTransformed ? 55 : (isSanta ? 70 : 35)),
            (Stats.MaximumHealth, isTransformed ? 12000 : (isSanta ? 12000 : 3500)),
            (Stats.MinimumPhysBaseDmg, isTransformed ? 120 : (isSanta ? 220 : 55)),
            (Stats.MaximumPhysBaseDmg, isTransformed ? 165 : (isSanta ? 260 : 80)),
            (Stats.DefenseBase, isTransformed ? 80 : (isSanta ? 190 : 40)),
            (Stats.AttackRatePvm, isTransformed ? 180 : (isSanta ? 440 : 90)),
            (Stats.DefenseRatePvm, isTransformed ? 75 : (isSanta ? 130 : 35)),
        ];
        foreach (var (attribute, value) in combatStats)
        {
            definition.Attributes.Add(new MonsterAttribute { AttributeDefinition = attribute, Value = value });
        }

        // The same drop groups as the base are added, so the derived monster drops what the base
        // one would.
        foreach (var group in baseDefinition.DropItemGroups)
        {
            definition.DropItemGroups.Add(group);
        }

        return definition;
    }
}
