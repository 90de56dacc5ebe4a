using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.Administration;
using RENVOLOR.Interfaces;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace RENVOLOR.GameLogic.PlugIns.BuildCalculator;

/// <summary>
/// Configuration metadata (read once when the popup opens) and the read-only computation that
/// drives the Build Calculator.
///
/// <para>The computation deliberately never touches a live character or account: it builds a
/// disposable one out of the configured class data, applies what the player dialled in, and
/// runs the very same ItemAwareAttributeSystem the game itself uses, with set bonuses resolved
/// through the ItemPowerUpFactory. So the sheet can differ from a real character's only in what
/// the player typed in; there is no second server-side formula to keep in step.</para>
/// </summary>
public static class BuildCalculatorService
{
    #region Metadata

    /// <summary>The class roster and the item list, enough to fill the popup's pickers.</summary>
    public static object GetMetadata(GameConfiguration config)
    {
        // Pickers get every class, including those that cannot be created, each with its stat base
        // values rounded to whole numbers.
        ArgumentNullException.ThrowIfNull(config);

        // The stat keys are the definition's Designation (a team-defined string), never a code constant.
        var classes = config.CharacterClasses
            .OrderBy(c => c.Number)
            .Select(c => new
            {
                number = c.Number,
                name = c.Name,
                canGetCreated = c.CanGetCreated,
                isMasterClass = c.IsMasterClass,
                stats = c.StatAttributes.ToDictionary(
                    sa => sa.Attribute?.Designation ?? string.Empty,
                    sa => (int)Math.Round(sa.BaseValue),
                    StringComparer.OrdinalIgnoreCase)
            })
            .ToList();

        // Every item that has an equipment slot, ordered by group and number.
        var items = config.Items
            .Where(d => d.ItemSlot != null)
            .OrderBy(d => d.Group)
            .ThenBy(d => d.Number)
            .Select(d =>
            {
                // Each name falls back to the neutral-language value when the lookup yields null,
                // so neither name is ever null.
                var nameEn = d.Name.GetTranslation(CultureInfo.GetCultureInfo("en"), true)
                             ?? d.Name.ValueInNeutralLanguage;
                var nameLocal = d.Name.GetTranslation(CultureInfo.GetCultureInfo("vi"), true)
                                ?? d.Name.ValueInNeutralLanguage;
                return new
                {
                    group = d.Group,
                    number = d.Number,
                    nameEn,
                    nameLocal,
                    maxLevel = d.MaximumItemLevel,
                    hasSkill = d.Skill != null,
                    slots = d.ItemSlot!.ItemSlots.ToList(),
                    slotDescription = d.ItemSlot.Description.ValueInNeutralLanguage,
                    classes = d.QualifiedCharacters.Select(qc => qc.Number).ToList(),
                    hasSet = d.PossibleItemSetGroups.Count > 0,
                    // Whether ANY of the definition's possible gear options is of the
                    // Excellent kind.
                    hasExcellentOptions = d.PossibleItemOptions
                        .SelectMany(o => o.PossibleOptions)
                        .Any(p => p.OptionType == ItemOptionTypes.Excellent)
                };
            })
            .ToList();

        // The version field is fixed at 1 and sent alongside the lists.
        return new { version = 1, classes, items };
    }

    /// <summary>The disposable account the calculator builds; nothing outside this class sees it.</summary>
    private sealed class CalculatorAccount : Account
    {
        /// <summary>
        /// Starts with an empty attribute list that nothing else fills.
        /// </summary>
        public CalculatorAccount() => Attributes = new List<StatAttribute>();
    }

    /// <summary>The disposable character the calculator builds; nothing outside this class sees it.</summary>
    private sealed class CalculatorCharacter : Character
    {
        /// <summary>
        /// Starts with an empty attribute list, which Compute fills from the class's base values
        /// before applying the player's input.
        /// </summary>
        public CalculatorCharacter() => Attributes = new List<StatAttribute>();
    }

    #endregion

    #region Computation

    /// <summary>
    /// Runs the full item-aware pipeline the game itself uses and returns the resulting sheet,
    /// or <c>null</c> for an unknown class (the caller turns that into a polite rejection).
    /// </summary>
    public static BuildCalculatorResult? Compute(GameConfiguration config, BuildCalculatorInput input)
    {
        ArgumentNullException.ThrowIfNull(config);
        ArgumentNullException.ThrowIfNull(input);

        // An unknown class number returns before any character, item or attribute system is built.
        CharacterClass? characterClass = config.CharacterClasses.FirstOrDefault(c => c.Number == input.ClassNumber);
        if (characterClass == null)
            return null;

        var account = new CalculatorAccount();
        var character = new CalculatorCharacter
        {
            Name = "CalculatorPreview",
            CharacterClass = characterClass
        };
        // Class stat entries whose Attribute is null are skipped rather than added with no
        // definition.
        foreach (var definition in characterClass.StatAttributes)
        {
            if (definition.Attribute != null)
                character.Attributes.Add(new StatAttribute(definition.Attribute, definition.BaseValue));
        }

        // Overwrites a stat the character already has, and otherwise adds it only if the class
        // defines it. A stat the class lacks is silently ignored, so Leadership typed in for a
        // class without it changes nothing.
        void SetStatIfDefined(Character c, CharacterClass cc, AttributeDefinition def, float value)
        {
            var existing = c.Attributes.FirstOrDefault(a => a.Definition?.Id == def.Id);
            if (existing != null)
                existing.Value = value;
            else if (cc.StatAttributes.Any(sa => sa.Attribute?.Id == def.Id))
                c.Attributes.Add(new StatAttribute(def, value));
        }

        // Level is held to 1..1000 and master level to 0..1000, so a level of 0 becomes 1 and 5000
        // becomes 1000.
        SetStatIfDefined(character, characterClass, Stats.Level, Math.Clamp(input.Level, 1, 1000));
        SetStatIfDefined(character, characterClass, Stats.MasterLevel, Math.Clamp(input.MasterLevel, 0, 1000));
        // Free-point placement.
        SetStatIfDefined(character, characterClass, Stats.BaseStrength, Math.Clamp(input.Strength, 0, 100000));
        // Each placed stat is held to 0..100000, so a negative entry becomes 0.
        SetStatIfDefined(character, characterClass, Stats.BaseAgility, Math.Clamp(input.Agility, 0, 100000));
        SetStatIfDefined(character, characterClass, Stats.BaseVitality, Math.Clamp(input.Vitality, 0, 100000));
        SetStatIfDefined(character, characterClass, Stats.BaseEnergy, Math.Clamp(input.Energy, 0, 100000));
        SetStatIfDefined(character, characterClass, Stats.BaseLeadership, Math.Clamp(input.Leadership, 0, 100000));

        // The attribute system is disposed when Compute returns, and every result value is read
        // from it before then.
        using var system = new ItemAwareAttributeSystem(account, character, config);

        // The item powers are built against the wearer's own attribute system, piece by piece,
        // and the set bonuses once all pieces are in.
        var factory = new ItemPowerUpFactory(NullLogger<ItemPowerUpFactory>.Instance, config);

        var equipped = new List<Item>();
        // A null item list is treated as no items.
        foreach (var entry in input.Items ?? new List<BuildCalculatorItemInput>())
        {
            // Slots from EquippableSlotsCount upward are not worn, so those entries are skipped.
            if (entry.Slot >= InventoryConstants.EquippableSlotsCount)
                continue;

            // An entry with an unknown group and number is skipped without an error.
            ItemDefinition? definition = config.Items.FirstOrDefault(d => d.Group == entry.Group && d.Number == entry.Number);
            if (definition == null)
                continue;

            // The dialog caps its level spinner at the type's maximum, but clamp here too so a
            // hand-written request can't build artificially stronger gear than a real character wears.
            byte level = Math.Min(entry.Level, definition.MaximumItemLevel);
            var spec = new ItemSpecification(
                entry.Group,
                entry.Number,
                level,
                entry.Skill,
                entry.Luck,
                entry.OptionLevel,
                entry.ExcellentOptions,
                0,
                1);
            // A selection the item factory rejects is rebuilt as the plain item at that level,
            // keeping the skill only where the definition carries one.
            if (!GameMasterItemFactory.IsValid(definition, spec))
                spec = new ItemSpecification(entry.Group, entry.Number, level,
                    entry.Skill && definition.Skill != null, false, 0, 0, 0, 1);

            // Durability is set to the item's maximum for one piece, but never below 1.
            var temporary = GameMasterItemFactory.CreateItem(definition, spec);
            temporary.ItemSlot = entry.Slot;
            temporary.Durability = Math.Max((byte)1, temporary.GetMaximumDurabilityOfOnePiece());
            equipped.Add(temporary);
            // Each item's powers are stored under that item object and computed against this same
            // attribute system.
            system.ItemPowerUps[temporary] = factory.GetPowerUps(temporary, system).ToList();
        }

        // Set bonuses are resolved only after every piece is in, because they depend on the whole
        // equipped list. With nothing equipped, no set power-ups are assigned.
        if (equipped.Count > 0)
        {
            system.ItemSetPowerUps = factory.GetSetPowerUps(equipped, system, config).ToList();
        }

        // Math.Round rounds halves to the even neighbour, so 2.5 gives 2 and 3.5 gives 4. The
        // chance fields scale a fraction such as 0.055 to 5.5.
        return new BuildCalculatorResult
        {
            ClassName = (string)characterClass.Name,
            TotalStrength = (int)Math.Round(system[Stats.TotalStrength]),
            TotalAgility = (int)Math.Round(system[Stats.TotalAgility]),
            TotalVitality = (int)Math.Round(system[Stats.TotalVitality]),
            TotalEnergy = (int)Math.Round(system[Stats.TotalEnergy]),
            TotalLeadership = (int)Math.Round(system[Stats.TotalLeadership]),
            MinPhysDmg = (int)Math.Round(system[Stats.MinimumPhysBaseDmg]),
            MaxPhysDmg = (int)Math.Round(system[Stats.MaximumPhysBaseDmg]),
            MinWizDmg = (int)Math.Round(system[Stats.MinimumWizBaseDmg]),
            MaxWizDmg = (int)Math.Round(system[Stats.MaximumWizBaseDmg]),
            MinCurseDmg = (int)Math.Round(system[Stats.MinimumCurseBaseDmg]),
            MaxCurseDmg = (int)Math.Round(system[Stats.MaximumCurseBaseDmg]),
            DefenseBase = (int)Math.Round(system[Stats.DefenseBase]),
            DefensePvm = (int)Math.Round(system[Stats.DefensePvm]),
            DefensePvp = (int)Math.Round(system[Stats.DefensePvp]),
            DefenseRatePvm = (int)Math.Round(system[Stats.DefenseRatePvm]),
            DefenseRatePvp = (int)Math.Round(system[Stats.DefenseRatePvp]),
            AttackRatePvm = (int)Math.Round(system[Stats.AttackRatePvm]),
            AttackRatePvp = (int)Math.Round(system[Stats.AttackRatePvp]),
            AttackSpeed = (int)Math.Round(system[Stats.AttackSpeed]),
            MagicSpeed = (int)Math.Round(system[Stats.MagicSpeed]),
            MaximumHealth = (int)Math.Round(system[Stats.MaximumHealth]),
            MaximumMana = (int)Math.Round(system[Stats.MaximumMana]),
            MaximumShield = (int)Math.Round(system[Stats.MaximumShield]),
            MaximumAbility = (int)Math.Round(system[Stats.MaximumAbility]),
            // Stored as a fraction in the stat system; surfaced in 0-100 units.
            CriticalDamageChancePct = Math.Round(system[Stats.CriticalDamageChance] * 100.0, 2),
            ExcellentDamageChancePct = Math.Round(system[Stats.ExcellentDamageChance] * 100.0, 2)
        };
    }

    #endregion
}
