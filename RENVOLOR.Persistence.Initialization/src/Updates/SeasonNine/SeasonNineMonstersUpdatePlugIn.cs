/*
 * Adds the monster definitions from the Season 9 catalog to a game configuration, skipping any
 * whose number is already present, and then lengthens one existing monster's respawn delay.
 * ApplySeasonNineAsync collects the existing numbers, builds each missing entry through
 * CreateMonster and records its number, so a number repeated later in the catalog is added only
 * once. CreateMonster copies the spec's values, turns millisecond and second counts into
 * TimeSpans, and attaches combat stats only to some specs. All work is synchronous, so an already
 * completed ValueTask is returned.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.PlugIns;
using static RENVOLOR.Persistence.Initialization.Updates.SeasonNine.SeasonNineMonstersCatalog;

namespace RENVOLOR.Persistence.Initialization.Updates.SeasonNine;

/// <summary>
/// Adds the Season 9 monsters and traps of the catalog which are not yet part of the configuration.
/// </summary>
[PlugIn]
[Display(Name = nameof(PlugInResources.SeasonNineMonstersUpdatePlugIn_Name), Description = nameof(PlugInResources.SeasonNineMonstersUpdatePlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("A4F8B2C1-9E3D-4712-90B4-5C8D3E1A7904")]
public class SeasonNineMonstersUpdatePlugIn : SeasonNineUpdatePlugInBase
{
    private const short DarkElfTraineeSoldierNumber = 412;

    public SeasonNineMonstersUpdatePlugIn()
    {
    }

    /// <summary>
    /// Passes a caller-supplied season check to the base class instead of using the parameterless
    /// path.
    /// </summary>
    internal SeasonNineMonstersUpdatePlugIn(Func<bool> isSeasonNine) : base(isSeasonNine)
    {
    }

    public override string Name => PlugInResources.SeasonNineMonstersUpdatePlugIn_Name;

    public override string Description => PlugInResources.SeasonNineMonstersUpdatePlugIn_Description;

    public override DateTime CreatedAt => new(2026, 11, 22, 0, 20, 0, DateTimeKind.Utc);

    protected override ValueTask ApplySeasonNineAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // A hash set makes each membership check constant time instead of scanning the monster
        // list per catalog entry.
        var existingNumbers = gameConfiguration.Monsters.Select(m => m.Number).ToHashSet();
        foreach (var spec in All)
        {
            if (existingNumbers.Contains(spec.Number))
                continue;

            var monster = CreateMonster(context, gameConfiguration, spec);
            gameConfiguration.Monsters.Add(monster);
            // Recording the number here means a second catalog entry with the same number is
            // skipped by the check above.
            existingNumbers.Add(spec.Number);
        }

        // The Season 6 catalog registers Trainee Soldier with a 10 second respawn; raise it to three hours.
        var traineeSoldier = gameConfiguration.Monsters.FirstOrDefault(m => m.Number == DarkElfTraineeSoldierNumber);
        // Only the exact 10 second value is replaced, so any other delay, including one already
        // raised, is kept and rerunning the update changes nothing; 180 * 60 gives 10800 seconds.
        if (traineeSoldier is not null && traineeSoldier.RespawnDelay == TimeSpan.FromSeconds(10))
            traineeSoldier.RespawnDelay = TimeSpan.FromSeconds(180 * 60);

        return ValueTask.CompletedTask;
    }

    private static MonsterDefinition CreateMonster(IContext context, GameConfiguration gameConfiguration, SeasonNineMonsterSpec spec)
    {
        var monster = context.CreateNew<MonsterDefinition>();
        monster.Number = spec.Number;
        monster.Designation = spec.NameExpression.FromResource();
        monster.ObjectKind = spec.ObjectKind;
        monster.NpcWindow = spec.NpcWindow;
        monster.MoveRange = spec.MoveRange;
        monster.AttackRange = spec.AttackRange;
        monster.ViewRange = spec.ViewRange;
        // Catalog delays are plain numbers: move and attack delays in milliseconds, respawn delay
        // in seconds.
        monster.MoveDelay = TimeSpan.FromMilliseconds(spec.MoveDelayMs);
        monster.AttackDelay = TimeSpan.FromMilliseconds(spec.AttackDelayMs);
        monster.RespawnDelay = TimeSpan.FromSeconds(spec.RegenDelaySec);
        monster.Attribute = spec.Attribute;
        monster.NumberOfMaximumItemDrops = spec.NumberOfMaximumItemDrops;

        // Traps get their behaviour by storing the full type name of the trap intelligence class.
        if (spec.IsTrap)
            monster.IntelligenceTypeName = typeof(AttackSingleWhenPressedTrapIntelligence).FullName;

        // Stats are attached when the attribute value is positive, and for traps and guards even
        // when it is zero; other entries with zero attribute get no stats.
        if (spec.Attribute > 0 || spec.ObjectKind is NpcObjectKind.Trap or NpcObjectKind.Guard)
        {
            var attributes = new Dictionary<AttributeDefinition, float>
            {
                { Stats.Level, spec.Level },
                { Stats.MaximumHealth, spec.MaximumHealth },
                { Stats.MinimumPhysBaseDmg, spec.MinimumDamage },
                { Stats.MaximumPhysBaseDmg, spec.MaximumDamage },
                { Stats.DefenseBase, spec.Defense },
                { Stats.AttackRatePvm, spec.AttackRate },
                { Stats.DefenseRatePvm, spec.DefenseRate }
            };

            // Resistances are stored as a fraction of 255, so a value of 51 becomes 0.2; zero or
            // negative values add no entry.
            AddResistanceIfNonZero(attributes, Stats.IceResistance, spec.IceResistance);
            AddResistanceIfNonZero(attributes, Stats.PoisonResistance, spec.PoisonResistance);
            AddResistanceIfNonZero(attributes, Stats.LightningResistance, spec.LightningResistance);
            AddResistanceIfNonZero(attributes, Stats.FireResistance, spec.FireResistance);

            monster.AddAttributes(attributes, context, gameConfiguration);
        }

        // Deriving the Guid from the monster number gives the same definition the same id each
        // time it is created.
        monster.SetGuid(monster.Number);
        return monster;
    }

    private static void AddResistanceIfNonZero(IDictionary<AttributeDefinition, float> attributes, AttributeDefinition resistance, int value)
    {
        if (value > 0)
            attributes[resistance] = value / 255f;
    }
}
