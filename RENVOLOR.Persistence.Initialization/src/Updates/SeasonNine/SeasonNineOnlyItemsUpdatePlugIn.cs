/*
 * Builds item definitions from the specs in SeasonNineOnlyItemsCatalog (weapons, shields, armors,
 * wings and misc items) and adds them to a GameConfiguration. A spec is skipped when an item with
 * the same group and number already exists, so running it again adds nothing new. Each kind of
 * spec has its own creator. Each creator starts from CreateBaseItem and then attaches a slot,
 * requirements, base power-ups, qualified classes and options. Options and level bonus tables are
 * looked up in the existing configuration, and any lookup that finds nothing is left out. Newly
 * created items that have sockets are added to the socket crafting recipes numbered 44 and 45
 * through LinkSocketCraftings. ApplySeasonNineAsync processes the whole catalog;
 * EnsureSocketWeaponMixItems creates only what the socket weapon recipes name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Guid = System.Runtime.InteropServices.GuidAttribute;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.ItemCrafting;
using RENVOLOR.DataModel.Configuration.Items;
using InventoryConstants = RENVOLOR.DataModel.InventoryConstants;
using RENVOLOR.GameLogic.PlayerActions.Craftings;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;

using RENVOLOR.Persistence.Initialization.Properties;

using OrbRequirements = RENVOLOR.Persistence.Initialization.Items.OrbRequirements;

namespace RENVOLOR.Persistence.Initialization.Updates.SeasonNine;

/// <summary>Adds the items which only exist in season nine.</summary>
[PlugIn, Display(Name = nameof(PlugInResources.SeasonNineOnlyItemsUpdatePlugIn_Name), Description = nameof(PlugInResources.SeasonNineOnlyItemsUpdatePlugIn_Description), ResourceType = typeof(PlugInResources)), Guid("B92C5D31-69F3-4A7C-82E4-8D9B3F5E2002")]
public class SeasonNineOnlyItemsUpdatePlugIn : SeasonNineUpdatePlugInBase
{
    /// <summary>
    /// Item level cap given to every weapon, shield, armor and wing created here. Misc items start
    /// at 0 and get this cap only when a slot type is found for them.
    /// </summary>
    private const byte EquipmentMaximumLevel = 15;

    public SeasonNineOnlyItemsUpdatePlugIn() {}

    /// <summary>
    /// Passes the given season check delegate on to the base class.
    /// </summary>
    internal SeasonNineOnlyItemsUpdatePlugIn(Func<bool> isSeasonNine)
        : base(isSeasonNine) {}

    public override string Name => PlugInResources.SeasonNineOnlyItemsUpdatePlugIn_Name;

    public override string Description => PlugInResources.SeasonNineOnlyItemsUpdatePlugIn_Description;

    public override DateTime CreatedAt => new(2026, 11, 21, 23, 20, 0, DateTimeKind.Utc);

    /// <summary>
    /// Walks the SocketWeaponRecipes triples and creates, per recipe, the matching group 14 misc
    /// item and the weapon at (groupNumber, weaponNumber). Only newly created items are returned,
    /// misc items and weapons together, in recipe order. Items that already exist are neither
    /// returned nor linked. Weapons that got sockets are then linked into the socket craftings.
    /// </summary>
    internal static IReadOnlyList<ItemDefinition> EnsureSocketWeaponMixItems(IContext context, GameConfiguration config)
    {
        var socketItems = new List<ItemDefinition>();
        var socketItemDefinitions = new List<ItemDefinition>();
        // ToDictionary throws if the catalog holds two weapons with the same group and number, so
        // each pair must be unique there.
        var weaponSpecs = SeasonNineOnlyItemsCatalog.Weapons.ToDictionary(w => (w.Group, w.Number));
        // Only group 14 misc items numbered 191 to 203 are eligible, so this is keyed by number
        // alone. A recipe whose item number lies outside that range creates no misc item.
        var miscSpecs = SeasonNineOnlyItemsCatalog.MiscItems.Where(m => m.Group == 14 && m.Number is >= 191 and <= 203).ToDictionary(m => m.Number);
        foreach ((short itemNumber, byte groupNumber, short weaponNumber) in SeasonNineOnlyItemsCatalog.SocketWeaponRecipes)
        {
            // When two recipes share an item number, the second CreateMiscItem call returns null
            // because the item now exists, so nothing is added twice.
            if (miscSpecs.TryGetValue(itemNumber, out var misc))
            {
                ItemDefinition? createdMisc = CreateMiscItem(context, config, misc);
                if (createdMisc is not null)
                {
                    socketItems.Add(createdMisc);
                }
            }

            if (weaponSpecs.TryGetValue((groupNumber, weaponNumber), out var weapon))
            {
                ItemDefinition? createdWeapon = CreateWeapon(context, config, weapon);
                if (createdWeapon is not null)
                {
                    socketItems.Add(createdWeapon);
                    // MaximumSockets is set in this code only by AttachWeaponSockets, which runs
                    // when the spec's SocketCount is above zero. A weapon without sockets is
                    // returned but not linked.
                    if (createdWeapon.MaximumSockets > 0)
                    {
                        socketItemDefinitions.Add(createdWeapon);
                    }
                }
            }
        }

        // Does nothing when no socket weapon was created.
        LinkSocketCraftings(config, socketItemDefinitions);
        return socketItems;
    }

    /// <summary>
    /// Creates weapons, shields, armors, wings and misc items in that order. Only weapons, shields
    /// and armors that received sockets are collected for the socket craftings; wings and misc
    /// items never are. ItemStatProfiles.Apply runs last, after every new item has been added to
    /// the configuration. All of the work is synchronous, so a completed ValueTask is returned.
    /// </summary>
    protected override ValueTask ApplySeasonNineAsync(IContext context, GameConfiguration gameConfiguration)
    {
        var socketItems = new List<ItemDefinition>();
        foreach (var spec in SeasonNineOnlyItemsCatalog.Weapons)
        {
            ItemDefinition? item = CreateWeapon(context, gameConfiguration, spec);
            if (item is not null && item.MaximumSockets > 0)
            {
                socketItems.Add(item);
            }
        }

        foreach (var spec in SeasonNineOnlyItemsCatalog.Shields)
        {
            ItemDefinition? item = CreateShield(context, gameConfiguration, spec);
            if (item is not null && item.MaximumSockets > 0)
            {
                socketItems.Add(item);
            }
        }

        foreach (var spec in SeasonNineOnlyItemsCatalog.Armors)
        {
            ItemDefinition? item = CreateArmor(context, gameConfiguration, spec);
            if (item is not null && item.MaximumSockets > 0)
            {
                socketItems.Add(item);
            }
        }

        foreach (var spec in SeasonNineOnlyItemsCatalog.Wings)
        {
            CreateWing(context, gameConfiguration, spec);
        }

        foreach (var spec in SeasonNineOnlyItemsCatalog.MiscItems)
        {
            CreateMiscItem(context, gameConfiguration, spec);
        }

        LinkSocketCraftings(gameConfiguration, socketItems);
        Items.ItemStatProfiles.Apply(context, gameConfiguration);
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Returns null when the item already exists, which the callers treat as nothing to link or
    /// return.
    /// </summary>
    private static ItemDefinition? CreateWeapon(IContext context, GameConfiguration config, SeasonNineOnlyItemsCatalog.WeaponSpec spec)
    {
        if (ItemExists(config, spec.Group, spec.Number))
        {
            return null;
        }

        ItemDefinition item = CreateBaseItem(
            context,
            config,
            spec.Group,
            spec.Number,
            spec.Width,
            spec.Height,
            spec.DropLevel,
            spec.Durability,
            EquipmentMaximumLevel,
            spec.DropsFromMonsters,
            SeasonNineItemNames.ResourceManager.GetLocalizedString(spec.NameKey));

        // A one-wide slot 0 weapon usable by Dark Knight, Magic Gladiator or Rage Fighter gets the
        // slot type holding both slots 0 and 1, so either hand can carry it. For example, Slot 0
        // with DarkKnightClass 1 and Width 1 takes that type; the same spec with Width 2 takes the
        // first type containing slot 0. First throws when no type matches.
        if (spec.Slot == 0 && (spec.DarkKnightClass > 0 || spec.MagicGladiatorClass > 0 || spec.RageFighterClass > 0) && spec.Width == 1)
        {
            item.ItemSlot = config.ItemSlotTypes.First(t => t.ItemSlots.Contains(0) && t.ItemSlots.Contains(1));
        }
        else
        {
            item.ItemSlot = config.ItemSlotTypes.First(t => t.ItemSlots.Contains(spec.Slot));
        }

        // A SkillNumber of zero or less leaves Skill unset. An unknown number leaves it null
        // through FirstOrDefault.
        if (spec.SkillNumber > 0)
        {
            item.Skill = config.Skills.FirstOrDefault(s => s.Number == spec.SkillNumber);
        }

        AddQualifiedClasses(config, item, spec.DarkWizardClass, spec.DarkKnightClass, spec.ElfClass, spec.MagicGladiatorClass, spec.DarkLordClass, spec.SummonerClass, spec.RageFighterClass);
        // A weapon with neither MinimumDamage nor MagicPower keeps its slot, skill and classes but
        // returns here. It gets no attack speed, requirements, options, kind flags or sockets.
        if (spec.MinimumDamage <= 0 && spec.MagicPower <= 0)
        {
            return item;
        }

        // One table is shared by the minimum and maximum damage power-ups. If it isn't found, both
        // power-ups are added without a per-level table.
        var damageBonusTable = FindBonusTable(config, "DamageIncreaseWeapons");
        // MaximumDamage is used only together with a positive MinimumDamage. A pure magic weapon
        // gets no physical damage power-ups.
        if (spec.MinimumDamage > 0)
        {
            AddPowerUp(context, config, item, GameLogic.Attributes.Stats.MinimumPhysBaseDmgByWeapon, spec.MinimumDamage, AttributeSystem.AggregateType.AddRaw, damageBonusTable);
            AddPowerUp(context, config, item, GameLogic.Attributes.Stats.MaximumPhysBaseDmgByWeapon, spec.MaximumDamage, AttributeSystem.AggregateType.AddRaw, damageBonusTable);
        }

        // Attack speed is added even when the spec's value is 0.
        AddPowerUp(context, config, item, GameLogic.Attributes.Stats.AttackSpeedByWeapon, spec.AttackSpeed, AttributeSystem.AggregateType.AddRaw);
        AddRequirementIfNeeded(context, config, item, GameLogic.Attributes.Stats.Level, spec.LevelRequirement);
        AddRequirementIfNeeded(context, config, item, GameLogic.Attributes.Stats.TotalStrengthRequirementValue, spec.StrengthRequirement);
        AddRequirementIfNeeded(context, config, item, GameLogic.Attributes.Stats.TotalAgilityRequirementValue, spec.AgilityRequirement);
        AddRequirementIfNeeded(context, config, item, GameLogic.Attributes.Stats.TotalEnergyRequirementValue, spec.EnergyRequirement);
        AddRequirementIfNeeded(context, config, item, GameLogic.Attributes.Stats.TotalVitalityRequirementValue, spec.VitalityRequirement);
        // Luck is offered to every weapon that reaches this point, before the class-specific
        // options.
        AddOptionIfFound(config, item, FindLuck(config));
        AddWeaponOptionsAndRise(context, config, item, spec);
        AddWeaponKindAttributes(context, config, item, spec);
        if (spec.SocketCount > 0)
        {
            AttachWeaponSockets(config, item, spec.SocketCount);
        }

        return item;
    }

    /// <summary>
    /// Picks the physical or wizardry option sets and the rise power-up. A weapon counts as
    /// physical when it has no MagicPower, is usable by Dark Lord at any rank, or is in group 0.
    /// For example, a group 0 weapon with MagicPower 30 is physical, while a group 5 weapon with
    /// MagicPower 30 and no Dark Lord rank takes the wizardry branch.
    /// </summary>
    private static void AddWeaponOptionsAndRise(IContext context, GameConfiguration config, ItemDefinition item, SeasonNineOnlyItemsCatalog.WeaponSpec spec)
    {
        bool isPhysical = spec.MagicPower == 0 || spec.DarkLordClass > 0 || spec.Group == 0;
        if (isPhysical)
        {
            AddOptionIfFound(config, item, FindOptionByNeutralName(config, Items.ExcellentOptions.PhysicalAttackOptionsName));
            AddOptionIfFound(config, item, FindOptionByNeutralName(config, VersionSeasonSix.Items.HarmonyOptions.PhysicalAttackOptionsName));
            // Skill 56 with magic power is the one physical case that gets the BaseDamageBonus
            // option and StaffRise instead of PhysicalBaseDmg and ScepterRise.
            if (spec.SkillNumber == 56 && spec.MagicPower > 0)
            {
                AddOptionIfFound(config, item, FindOptionByTarget(config, GameLogic.Attributes.Stats.BaseDamageBonus));
                AddRisePowerUp(context, config, item, GameLogic.Attributes.Stats.StaffRise, spec.MagicPower, "StaffRiseEven", "StaffRiseOdd");
            }
            else
            {
                AddOptionIfFound(config, item, FindOptionByTarget(config, GameLogic.Attributes.Stats.PhysicalBaseDmg));
                if (spec.MagicPower > 0)
                {
                    AddRisePowerUp(context, config, item, GameLogic.Attributes.Stats.ScepterRise, spec.MagicPower, "ScepterRiseEven", "ScepterRiseOdd");
                }
            }

            // Ends the physical branch, so the wizardry options below are never added to a
            // physical weapon.
            return;
        }

        AddOptionIfFound(config, item, FindOptionByNeutralName(config, Items.ExcellentOptions.WizardryAttackOptionsName));
        AddOptionIfFound(config, item, FindOptionByNeutralName(config, VersionSeasonSix.Items.HarmonyOptions.WizardryAttackOptionsName));
        AddOptionIfFound(config, item, FindOptionByTarget(config, GameLogic.Attributes.Stats.WizardryBaseDmg));
        // Wizardry weapons always get StaffRise here, even when MagicPower is 0.
        AddRisePowerUp(context, config, item, GameLogic.Attributes.Stats.StaffRise, spec.MagicPower, "StaffRiseEven", "StaffRiseOdd");
    }

    /// <summary>
    /// Adds half the magic power as the rise base value and picks the bonus table by the parity of
    /// magicPower. For example, 47 gives 23.5 with the odd table, and 46 gives 23 with the even
    /// table. The float division keeps the half.
    /// </summary>
    private static void AddRisePowerUp(IContext context, GameConfiguration config, ItemDefinition item, AttributeSystem.AttributeDefinition attribute, int magicPower, string evenKey, string oddKey)
    {
        var table = FindBonusTable(config, magicPower % 2 == 0 ? evenKey : oddKey);
        AddPowerUp(context, config, item, attribute, magicPower / 2f, AttributeSystem.AggregateType.AddRaw, table);
    }

    /// <summary>
    /// Every weapon counts once toward EquippedWeaponCount. One-wide weapons in groups 0 to 2 also
    /// count toward DoubleWieldWeaponCount.
    /// </summary>
    private static void AddWeaponKindAttributes(IContext context, GameConfiguration config, ItemDefinition item, SeasonNineOnlyItemsCatalog.WeaponSpec spec)
    {
        AddPowerUp(context, config, item, GameLogic.Attributes.Stats.EquippedWeaponCount, 1f, AttributeSystem.AggregateType.AddRaw);
        if (spec.Group < 3 && spec.Width == 1)
        {
            AddPowerUp(context, config, item, GameLogic.Attributes.Stats.DoubleWieldWeaponCount, 1f, AttributeSystem.AggregateType.AddRaw);
        }

        // Group 4 gets the ammunition rate, extra projectiles and a bow flag: slot 0 means
        // crossbow, any other slot means bow. Two-wide weapons in groups below 4 are flagged
        // two-handed. One-wide ones and all other groups get nothing from this switch.
        switch (spec.Group)
        {
            case 4:
                AddPowerUp(context, config, item, GameLogic.Attributes.Stats.AmmunitionConsumptionRate, 1f, AttributeSystem.AggregateType.AddRaw);
                AddPowerUp(context, config, item, spec.Slot == 0 ? GameLogic.Attributes.Stats.IsCrossBowEquipped : GameLogic.Attributes.Stats.IsBowEquipped, 1f, AttributeSystem.AggregateType.AddRaw);
                AddPowerUp(context, config, item, GameLogic.Attributes.Stats.ExtraProjectiles, 1f, AttributeSystem.AggregateType.AddRaw);
                break;
            case < 4 when spec.Width == 2:
                AddPowerUp(context, config, item, GameLogic.Attributes.Stats.IsTwoHandedWeaponEquipped, 1f, AttributeSystem.AggregateType.AddRaw);
                break;
        }

        // Sets one weapon-kind flag per group; groups 1 and 4 and any other group get none. The
        // guarded Rage Fighter case must stay above plain case 0, because the compiler rejects a
        // guarded case placed after a case it is subsumed by. In group 2, skill 66 marks a scepter
        // and anything else marks a mace.
        switch (spec.Group)
        {
            case 0 when spec.RageFighterClass > 0:
                AddPowerUp(context, config, item, GameLogic.Attributes.Stats.IsGloveWeaponEquipped, 1f, AttributeSystem.AggregateType.AddRaw);
                break;

            case 0:
                AddPowerUp(context, config, item, spec.Width == 1 ? GameLogic.Attributes.Stats.IsOneHandedSwordEquipped : GameLogic.Attributes.Stats.IsTwoHandedSwordEquipped, 1f, AttributeSystem.AggregateType.AddRaw);
                break;
            case 3:
                AddPowerUp(context, config, item, GameLogic.Attributes.Stats.IsSpearEquipped, 1f, AttributeSystem.AggregateType.AddRaw);
                break;
            case 2:
                var mace = spec.SkillNumber == 66 ? GameLogic.Attributes.Stats.IsScepterEquipped : GameLogic.Attributes.Stats.IsMaceEquipped;
                AddPowerUp(context, config, item, mace, 1f, AttributeSystem.AggregateType.AddRaw);
                break;
            case 5:
                AddPowerUp(context, config, item, spec.Width == 1 ? GameLogic.Attributes.Stats.IsOneHandedStaffEquipped : GameLogic.Attributes.Stats.IsTwoHandedStaffEquipped, 1f, AttributeSystem.AggregateType.AddRaw);
                break;
        }
    }

    /// <summary>
    /// Shields are always group 6. Their defense goes to DefenseShield with its own table rather
    /// than DefenseBase, and each shield gets the equipped flag and the defense-rate option.
    /// </summary>
    private static ItemDefinition? CreateShield(IContext context, GameConfiguration config, SeasonNineOnlyItemsCatalog.ShieldSpec spec)
    {
        if (ItemExists(config, 6, spec.Number))
        {
            return null;
        }

        // Passing defense 0 makes CreateArmorBase skip DefenseBase. isShield true also keeps the
        // plain defense option off the shield.
        ItemDefinition item = CreateArmorBase(context, config, 6, spec.Number, spec.Slot, spec.Width, spec.Height, SeasonNineItemNames.ResourceManager.GetLocalizedString(spec.NameKey), spec.DropLevel, 0, spec.Durability, spec.LevelRequirement, spec.StrengthRequirement, spec.AgilityRequirement, spec.EnergyRequirement, spec.VitalityRequirement, spec.LeadershipRequirement, spec.DarkWizardClass, spec.DarkKnightClass, spec.ElfClass, spec.MagicGladiatorClass, spec.DarkLordClass, spec.SummonerClass, spec.RageFighterClass, isShield: true);
        if (spec.SkillNumber != 0)
        {
            item.Skill = config.Skills.FirstOrDefault(s => s.Number == spec.SkillNumber);
        }

        // Defense and defense rate are each added only when positive, each with the
        // shield-specific bonus table.
        if (spec.Defense > 0)
        {
            AddPowerUp(context, config, item, GameLogic.Attributes.Stats.DefenseShield, spec.Defense, AttributeSystem.AggregateType.AddRaw, FindBonusTable(config, "DefenseIncreaseShields"));
        }

        if (spec.DefenseRate > 0)
        {
            AddPowerUp(context, config, item, GameLogic.Attributes.Stats.DefenseRatePvm, spec.DefenseRate, AttributeSystem.AggregateType.AddRaw, FindBonusTable(config, "DefenseRateIncreaseShields"));
        }

        AddPowerUp(context, config, item, GameLogic.Attributes.Stats.IsShieldEquipped, 1f, AttributeSystem.AggregateType.AddRaw);
        AddOptionIfFound(config, item, FindDefenseRateOption(config));
        if (spec.SocketCount > 0)
        {
            AttachArmorSockets(config, item, spec.SocketCount);
        }

        return item;
    }

    /// <summary>
    /// Creates armor through CreateArmorBase, then adds extras for two groups only. Group 10 turns
    /// SpeedBonus into AttackSpeedAny, and group 11 turns it into WalkSpeed. Other groups get no
    /// extras.
    /// </summary>
    private static ItemDefinition? CreateArmor(IContext context, GameConfiguration config, SeasonNineOnlyItemsCatalog.ArmorSpec spec)
    {
        if (ItemExists(config, spec.Group, spec.Number))
        {
            return null;
        }

        ItemDefinition item = CreateArmorBase(context, config, spec.Group, spec.Number, spec.Slot, spec.Width, spec.Height, SeasonNineItemNames.ResourceManager.GetLocalizedString(spec.NameKey), spec.DropLevel, spec.Defense, spec.Durability, spec.LevelRequirement, spec.StrengthRequirement, spec.AgilityRequirement, spec.EnergyRequirement, spec.VitalityRequirement, spec.LeadershipRequirement, spec.DarkWizardClass, spec.DarkKnightClass, spec.ElfClass, spec.MagicGladiatorClass, spec.DarkLordClass, spec.SummonerClass, spec.RageFighterClass, isShield: false);
        switch (spec.Group)
        {
            case 10:
                if (spec.SpeedBonus > 0)
                {
                    AddPowerUp(context, config, item, GameLogic.Attributes.Stats.AttackSpeedAny, spec.SpeedBonus, AttributeSystem.AggregateType.AddRaw);
                }

                break;
            case 11:
                if (spec.SpeedBonus > 0)
                {
                    AddPowerUp(context, config, item, GameLogic.Attributes.Stats.WalkSpeed, spec.SpeedBonus, AttributeSystem.AggregateType.AddRaw);
                }

                // Added to every group 11 item, even when SpeedBonus is 0. It uses a BitSet base
                // of 0 with the running speed table.
                AddPowerUp(context, config, item, GameLogic.Attributes.Stats.MovementSpeed, 0, AttributeSystem.AggregateType.BitSet, FindBonusTable(config, "RunningMovementSpeed"));
                break;
        }

        if (spec.SocketCount > 0)
        {
            AttachArmorSockets(config, item, spec.SocketCount);
        }

        return item;
    }

    /// <summary>
    /// Shared base for armors and shields. The item always drops from monsters and uses the first
    /// slot type containing the slot; First throws if there is none. Requirements of zero or less
    /// are skipped. Options are offered in this order: luck, plain defense (armors only), excellent
    /// defense and harmony defense. Duplicates are ignored.
    /// </summary>
    private static ItemDefinition CreateArmorBase(IContext context, GameConfiguration config, byte group, short number, byte slot, byte width, byte height, Interfaces.LocalizedString name, byte dropLevel, int defense, byte durability, int levelRequirement, int strengthRequirement, int agilityRequirement, int energyRequirement, int vitalityRequirement, int leadershipRequirement, int darkWizardClass, int darkKnightClass, int elfClass, int magicGladiatorClass, int darkLordClass, int summonerClass, int rageFighterClass, bool isShield)
    {
        ItemDefinition item = CreateBaseItem(context, config, group, number, width, height, dropLevel, durability, EquipmentMaximumLevel, true, name);
        item.ItemSlot = config.ItemSlotTypes.First(st => st.ItemSlots.Contains(slot));
        AddRequirementIfNeeded(context, config, item, GameLogic.Attributes.Stats.Level, levelRequirement);
        AddRequirementIfNeeded(context, config, item, GameLogic.Attributes.Stats.TotalStrengthRequirementValue, strengthRequirement);
        AddRequirementIfNeeded(context, config, item, GameLogic.Attributes.Stats.TotalAgilityRequirementValue, agilityRequirement);
        AddRequirementIfNeeded(context, config, item, GameLogic.Attributes.Stats.TotalEnergyRequirementValue, energyRequirement);
        AddRequirementIfNeeded(context, config, item, GameLogic.Attributes.Stats.TotalVitalityRequirementValue, vitalityRequirement);
        AddRequirementIfNeeded(context, config, item, GameLogic.Attributes.Stats.TotalLeadershipRequirementValue, leadershipRequirement);
        if (defense > 0)
        {
            AddPowerUp(context, config, item, GameLogic.Attributes.Stats.DefenseBase, defense, AttributeSystem.AggregateType.AddRaw, FindBonusTable(config, "DefenseIncreaseArmors"));
        }

        AddQualifiedClasses(config, item, darkWizardClass, darkKnightClass, elfClass, magicGladiatorClass, darkLordClass, summonerClass, rageFighterClass);
        AddOptionIfFound(config, item, FindLuck(config));
        if (!isShield)
        {
            AddOptionIfFound(config, item, FindDefenseOption(config));
        }

        AddOptionIfFound(config, item, FindOptionByNeutralName(config, Items.ExcellentOptions.DefenseOptionsName));
        AddOptionIfFound(config, item, FindOptionByNeutralName(config, VersionSeasonSix.Items.HarmonyOptions.DefenseOptionsName));
        return item;
    }

    /// <summary>
    /// Wings are always group 12, never drop from monsters and use the slot type holding
    /// InventoryConstants.WingsSlot. Nothing is returned, so wings never reach the socket list.
    /// </summary>
    private static void CreateWing(IContext context, GameConfiguration config, SeasonNineOnlyItemsCatalog.WingSpec spec)
    {
        if (ItemExists(config, 12, spec.Number))
        {
            return;
        }

        var name = SeasonNineItemNames.ResourceManager.GetLocalizedString(spec.NameKey);
        ItemDefinition item = CreateBaseItem(context, config, 12, spec.Number, spec.Width, spec.Height, spec.DropLevel, spec.Durability, EquipmentMaximumLevel, dropsFromMonsters: false, name);
        item.ItemSlot = config.ItemSlotTypes.First(st => st.ItemSlots.Contains(InventoryConstants.WingsSlot));
        AddRequirementIfNeeded(context, config, item, GameLogic.Attributes.Stats.Level, spec.LevelRequirement);
        // A level requirement of 350 or more marks a third wing, which selects the tables and
        // percentages below.
        bool thirdWing = spec.LevelRequirement >= 350;
        if (spec.Defense > 0)
        {
            var defenseTable = FindBonusTable(config, thirdWing ? "DefenseBonus3rdWings" : "DefenseBonus1stAnd2ndWings");
            AddPowerUp(context, config, item, GameLogic.Attributes.Stats.DefenseBase, spec.Defense, AttributeSystem.AggregateType.AddRaw, defenseTable);
        }

        // Third wings give 1 + 39/100 = 1.39 attack and 1 - 39/100 = 0.61 damage received, as
        // multipliers. Other wings give 1.32 and 1 - 25/100 = 0.75. Every non-third wing uses the
        // second-wing damage table.
        var attackBonus = thirdWing ? 39 : 32;
        var receiveDecrement = thirdWing ? 39 : 25;
        var multiplier = FindBonusTable(config, thirdWing ? "DamageIncrease1stAnd3rdWings" : "DamageIncrease2ndWings");
        var absorb = FindBonusTable(config, "WingAbsorb");
        AddPowerUp(context, config, item, GameLogic.Attributes.Stats.DamageReceiveDecrement, 1f - (receiveDecrement / 100f), AttributeSystem.AggregateType.Multiplicate, absorb);
        AddPowerUp(context, config, item, GameLogic.Attributes.Stats.AttackDamageIncrease, 1f + (attackBonus / 100f), AttributeSystem.AggregateType.Multiplicate, multiplier);
        AddPowerUp(context, config, item, GameLogic.Attributes.Stats.CanFly, 1f, AttributeSystem.AggregateType.AddRaw);
        // Both speeds are set by BitSet to 15 without a level table.
        AddPowerUp(context, config, item, GameLogic.Attributes.Stats.MovementSpeed, 15, AttributeSystem.AggregateType.BitSet);
        AddPowerUp(context, config, item, GameLogic.Attributes.Stats.MovementSpeedUnderwater, 15, AttributeSystem.AggregateType.BitSet);
        AddQualifiedClasses(config, item, spec.DarkWizardClass, spec.DarkKnightClass, spec.ElfClass, spec.MagicGladiatorClass, spec.DarkLordClass, spec.SummonerClass, spec.RageFighterClass);
        AddOptionIfFound(config, item, FindLuck(config));
    }

    /// <summary>
    /// Misc items start with a maximum level of 0 and copy their trade, drop, store, sell and
    /// repair flags from the spec. A negative Slot means no slot. A slot with no matching type
    /// leaves ItemSlot null and the level cap at 0.
    /// </summary>
    private static ItemDefinition? CreateMiscItem(IContext context, GameConfiguration config, SeasonNineOnlyItemsCatalog.MiscSpec spec)
    {
        if (ItemExists(config, spec.Group, spec.Number))
        {
            return null;
        }

        ItemDefinition item = CreateBaseItem(context, config, spec.Group, spec.Number, spec.Width, spec.Height, spec.DropLevel, spec.Durability, 0, spec.DropsFromMonsters, SeasonNineItemNames.ResourceManager.GetLocalizedString(spec.NameKey));
        item.Value = spec.Value;
        item.IsTradable = spec.IsTradable;
        item.IsDroppable = spec.IsDroppable;
        item.IsStorable = spec.IsStorable;
        item.IsSellableToNpc = spec.IsSellableToNpc;
        item.IsPersonalStoreSellable = spec.IsPersonalStoreSellable;
        item.IsRepairable = spec.IsRepairable;
        if (spec.Slot >= 0)
        {
            item.ItemSlot = config.ItemSlotTypes.FirstOrDefault(st => st.ItemSlots.Contains(spec.Slot));
            if (item.ItemSlot is not null)
            {
                item.MaximumItemLevel = EquipmentMaximumLevel;
            }
        }

        AddRequirementIfNeeded(context, config, item, GameLogic.Attributes.Stats.Level, spec.LevelRequirement);
        // Group 15 number 25 takes its energy requirement from
        // OrbRequirements.CalculateScrollEnergy, using the spec's energy, drop level and level
        // requirement. A result of zero or less adds no requirement.
        if (spec.Group == 15 && spec.Number == 25)
        {
            AddRequirementIfNeeded(context, config, item, GameLogic.Attributes.Stats.TotalEnergyRequirementValue, OrbRequirements.CalculateScrollEnergy(spec.EnergyRequirement, spec.DropLevel, spec.LevelRequirement));
        }
        else if (spec.EnergyRequirement > 0)
        {
            AddRequirementIfNeeded(context, config, item, GameLogic.Attributes.Stats.TotalEnergyRequirementValue, spec.EnergyRequirement);
        }

        AddQualifiedClasses(config, item, spec.DarkWizardClass, spec.DarkKnightClass, spec.ElfClass, spec.MagicGladiatorClass, spec.DarkLordClass, spec.SummonerClass, spec.RageFighterClass);
        return item;
    }

    /// <summary>
    /// The new item is added to config.Items before its fields are set, so ItemExists finds it from
    /// then on even if a later step fails. The group is widened to short for GuidHelper.SetGuid
    /// together with the number.
    /// </summary>
    private static ItemDefinition CreateBaseItem(IContext context, GameConfiguration config, byte group, short number, byte width, byte height, byte dropLevel, byte durability, byte maximumItemLevel, bool dropsFromMonsters, Interfaces.LocalizedString name)
    {
        var item = context.CreateNew<ItemDefinition>();
        config.Items.Add(item);
        item.Group = group;
        item.Number = number;
        item.Width = width;
        item.Height = height;
        item.DropLevel = dropLevel;
        item.Durability = durability;
        item.MaximumItemLevel = maximumItemLevel;
        item.DropsFromMonsters = dropsFromMonsters;
        item.Name = name;
        GuidHelper.SetGuid(item, (short)group, number);
        return item;
    }

    /// <summary>
    /// The cast keeps only the low byte, so a count of 256 would become 0. Fire, lightning and ice
    /// socket options are offered to every socketed weapon.
    /// </summary>
    private static void AttachWeaponSockets(GameConfiguration config, ItemDefinition item, int socketCount)
    {
        item.MaximumSockets = (byte)socketCount;
        AddOptionIfFound(config, item, FindOptionBySourceKey(config, "SocketOptionsFire"));
        AddOptionIfFound(config, item, FindOptionBySourceKey(config, "SocketOptionsLightning"));
        AddOptionIfFound(config, item, FindOptionBySourceKey(config, "SocketOptionsIce"));
        // A neutral name containing "Staff" or "Stick", in any case, selects the wizardry socket
        // bonus. Any other name selects the physical one.
        var specific = item.Name.ValueInNeutralLanguageAsSpan.Contains("Staff", StringComparison.OrdinalIgnoreCase) || item.Name.ValueInNeutralLanguageAsSpan.Contains("Stick", StringComparison.OrdinalIgnoreCase) ? "SocketBonusOptionsWizardry" : "SocketBonusOptionsPhysical";
        AddOptionIfFound(config, item, FindOptionBySourceKey(config, specific));
    }

    /// <summary>
    /// Shields and armors share this set: water, earth and wind socket options plus the armor
    /// socket bonus.
    /// </summary>
    private static void AttachArmorSockets(GameConfiguration config, ItemDefinition item, int socketCount)
    {
        item.MaximumSockets = (byte)socketCount;
        AddOptionIfFound(config, item, FindOptionBySourceKey(config, "SocketOptionsWater"));
        AddOptionIfFound(config, item, FindOptionBySourceKey(config, "SocketOptionsEarth"));
        AddOptionIfFound(config, item, FindOptionBySourceKey(config, "SocketOptionsWind"));
        AddOptionIfFound(config, item, FindOptionBySourceKey(config, "SocketBonusOptionsArmors"));
    }

    /// <summary>
    /// Scans every monster's craftings numbered 44 or 45 that have simple settings. In each, only
    /// the first required item whose reference is the mount or remove seed sphere socket reference
    /// is extended. Every socket item not already listed is added to its possible items, so
    /// repeated calls add no duplicates.
    /// </summary>
    private static void LinkSocketCraftings(GameConfiguration config, List<ItemDefinition> socketItems)
    {
        if (socketItems.Count == 0)
        {
            return;
        }

        foreach (var monster in config.Monsters)
        {
            foreach (var crafting in monster.ItemCraftings.Where(c => c.Number is 44 or 45))
            {
                SimpleCraftingSettings? settings = crafting.SimpleCraftingSettings;
                if (settings is not null)
                {
                    ItemCraftingRequiredItem? socketReference = settings.RequiredItems.FirstOrDefault(r => r.Reference == MountSeedSphereCrafting.SocketItemReference || r.Reference == RemoveSeedSphereCrafting.SocketItemReference);
                    if (socketReference is not null)
                    {
                        foreach (var item in socketItems)
                        {
                            if (!socketReference.PossibleItems.Contains(item))
                            {
                                socketReference.PossibleItems.Add(item);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Item identity here is the pair of group and number, checked by a linear scan over all items.
    /// </summary>
    private static bool ItemExists(GameConfiguration config, byte group, short number)
    {
        return config.Items.Any(item => item.Group == group && item.Number == number);
    }

    /// <summary>
    /// Values of zero or less add no requirement. The attribute is resolved to its persistent
    /// counterpart in the configuration.
    /// </summary>
    private static void AddRequirementIfNeeded(IContext context, GameConfiguration config, ItemDefinition item, AttributeSystem.AttributeDefinition attribute, int minimumValue)
    {
        if (minimumValue <= 0)
        {
            return;
        }

        var requirement = context.CreateNew<AttributeRequirement>();
        requirement.Attribute = attribute.GetPersistent(config);
        requirement.MinimumValue = minimumValue;
        item.Requirements.Add(requirement);
    }

    /// <summary>
    /// A null bonusTable leaves the power-up without a per-level bonus.
    /// </summary>
    private static void AddPowerUp(IContext context, GameConfiguration config, ItemDefinition item, AttributeSystem.AttributeDefinition attribute, float baseValue, AttributeSystem.AggregateType aggregateType, ItemLevelBonusTable? bonusTable = null)
    {
        var powerUp = context.CreateNew<ItemBasePowerUpDefinition>();
        powerUp.TargetAttribute = attribute.GetPersistent(config);
        powerUp.BaseValue = baseValue;
        powerUp.AggregateType = aggregateType;
        powerUp.BonusPerLevelTable = bonusTable;
        item.BasePowerUpAttributes.Add(powerUp);
    }

    /// <summary>
    /// Each rank argument is turned into class flags by MapRank and the flags are combined. When no
    /// class results, nothing is added. Otherwise the character classes found in the configuration
    /// for those flags are added as qualified.
    /// </summary>
    private static void AddQualifiedClasses(GameConfiguration config, ItemDefinition item, int wizardRank, int knightRank, int elfRank, int mgRank, int dlRank, int summonerRank, int rfRank)
    {
        var classes = CharacterClasses.CharacterClasses.None;
        classes |= MapRank(wizardRank, CharacterClasses.CharacterClasses.DarkWizard, CharacterClasses.CharacterClasses.SoulMaster, CharacterClasses.CharacterClasses.GrandMaster);
        classes |= MapRank(knightRank, CharacterClasses.CharacterClasses.DarkKnight, CharacterClasses.CharacterClasses.BladeKnight, CharacterClasses.CharacterClasses.BladeMaster);
        classes |= MapRank(elfRank, CharacterClasses.CharacterClasses.FairyElf, CharacterClasses.CharacterClasses.MuseElf, CharacterClasses.CharacterClasses.HighElf);
        classes |= MapRank(mgRank, CharacterClasses.CharacterClasses.MagicGladiator, CharacterClasses.CharacterClasses.MagicGladiator, CharacterClasses.CharacterClasses.DuelMaster);
        classes |= MapRank(dlRank, CharacterClasses.CharacterClasses.DarkLord, CharacterClasses.CharacterClasses.DarkLord, CharacterClasses.CharacterClasses.LordEmperor);
        classes |= MapRank(summonerRank, CharacterClasses.CharacterClasses.Summoner, CharacterClasses.CharacterClasses.BloodySummoner, CharacterClasses.CharacterClasses.DimensionMaster);
        classes |= MapRank(rfRank, CharacterClasses.CharacterClasses.RageFighter, CharacterClasses.CharacterClasses.RageFighter, CharacterClasses.CharacterClasses.FistMaster);
        if (classes == CharacterClasses.CharacterClasses.None)
        {
            return;
        }

        foreach (var qualified in CharacterClasses.CharacterClassHelper.DetermineCharacterClasses(config, classes, true))
        {
            item.QualifiedCharacters.Add(qualified);
        }
    }

    /// <summary>
    /// Rank 1 allows the first, second and master class, rank 2 the second and master, and rank 3
    /// only the master; any other rank allows none. For example, knightRank 2 gives BladeKnight and
    /// BladeMaster. For Magic Gladiator, Dark Lord and Rage Fighter, first and second are the same
    /// class, so ranks 1 and 2 give the same result.
    /// </summary>
    private static CharacterClasses.CharacterClasses MapRank(int rank, CharacterClasses.CharacterClasses first, CharacterClasses.CharacterClasses second, CharacterClasses.CharacterClasses master)
        => rank switch
        {
            1 => first | second | master,
            2 => second | master,
            3 => master,
            _ => CharacterClasses.CharacterClasses.None,
        };

    /// <summary>
    /// Skips null options and options the item already offers, so repeated lookups never add the
    /// same option twice.
    /// </summary>
    private static void AddOptionIfFound(GameConfiguration config, ItemDefinition item, ItemOptionDefinition? option)
    {
        if (option is not null && !item.PossibleItemOptions.Contains(option))
        {
            item.PossibleItemOptions.Add(option);
        }
    }

    /// <summary>
    /// Matches the table's name source key with the prefix added. For example, "WingAbsorb" looks
    /// for "LevelBonusNames/WingAbsorb". Returns null when no table matches.
    /// </summary>
    private static ItemLevelBonusTable? FindBonusTable(GameConfiguration config, string levelBonusKey)
        => config.ItemLevelBonusTables.FirstOrDefault(t => t.Name.SourceKey == $"LevelBonusNames/{levelBonusKey}");

    /// <summary>
    /// Same lookup for options, with the "ItemOptionNames/" prefix.
    /// </summary>
    private static ItemOptionDefinition? FindOptionBySourceKey(GameConfiguration config, string key)
        => config.ItemOptions.FirstOrDefault(o => o.Name.SourceKey == $"ItemOptionNames/{key}");

    /// <summary>
    /// Exact, case-sensitive comparison with the option's neutral-language name.
    /// </summary>
    private static ItemOptionDefinition? FindOptionByNeutralName(GameConfiguration config, string neutralName)
        => config.ItemOptions.FirstOrDefault(o => o.Name.ValueInNeutralLanguage == neutralName);

    /// <summary>
    /// Takes the first option definition that has any entry of type Luck.
    /// </summary>
    private static ItemOptionDefinition? FindLuck(GameConfiguration config)
        => config.ItemOptions.FirstOrDefault(o => o.PossibleOptions.Any(po => po.OptionType == ItemOptionTypes.Luck));

    /// <summary>
    /// Takes the first option definition with an entry of type Option whose power-up targets the
    /// given attribute. Entries without a power-up never match.
    /// </summary>
    private static ItemOptionDefinition? FindOptionByTarget(GameConfiguration config, AttributeSystem.AttributeDefinition target)
        => config.ItemOptions.FirstOrDefault(o => o.PossibleOptions.Any(po => po.OptionType == ItemOptionTypes.Option && po.PowerUpDefinition?.TargetAttribute == target));

    private static ItemOptionDefinition? FindDefenseOption(GameConfiguration config)
        => config.ItemOptions.FirstOrDefault(o => o.PossibleOptions.Any(po => po.OptionType == ItemOptionTypes.Option && po.PowerUpDefinition?.TargetAttribute == GameLogic.Attributes.Stats.DefenseBase));

    private static ItemOptionDefinition? FindDefenseRateOption(GameConfiguration config)
        => config.ItemOptions.FirstOrDefault(o => o.PossibleOptions.Any(po => po.OptionType == ItemOptionTypes.Option && po.PowerUpDefinition?.TargetAttribute == GameLogic.Attributes.Stats.DefenseRatePvm));
}
