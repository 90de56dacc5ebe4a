/*
 * Holds one game's settings as scalar values, single references to sub-configurations and
 * collections marked as aggregate members, and copies such a configuration into a new instance.
 * Clone creates an empty instance and hands it to AssignValuesOf, which overwrites every scalar
 * and reference from the source and then refills each collection. Attributes,
 * GlobalAttributeCombinations and GlobalBaseAttributeValues receive the source's own items. Every
 * other collection receives what each item's Clone returns for the gameConfiguration argument. A
 * collection is touched only when it is non-null on both instances, and its previous contents are
 * then discarded.
 */
using RENVOLOR.DataModel.Composition;

namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted GameConfiguration.
/// </summary>
public partial class GameConfiguration
{
    /// <summary>Gets or sets the AncientDropLevelBonus.</summary>
    public virtual byte AncientDropLevelBonus { get; set; }

    /// <summary>Gets or sets the AreaSkillHitsPlayer.</summary>
    public virtual bool AreaSkillHitsPlayer { get; set; }

    /// <summary>Gets or sets the CashShopConfiguration.</summary>
    public virtual RENVOLOR.DataModel.Configuration.CashShopConfiguration? CashShopConfiguration { get; set; }

    /// <summary>Gets or sets the CastleSiegeConfiguration.</summary>
    public virtual RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration? CastleSiegeConfiguration { get; set; }

    /// <summary>Gets or sets the CharacterNameRegex.</summary>
    public virtual string CharacterNameRegex { get; set; } = string.Empty;

    /// <summary>Gets or sets the ClampMoneyOnPickup.</summary>
    public virtual bool ClampMoneyOnPickup { get; set; }

    /// <summary>Gets or sets the DamagePerOneItemDurability.</summary>
    public virtual double DamagePerOneItemDurability { get; set; }

    /// <summary>Gets or sets the DamagePerOnePetDurability.</summary>
    public virtual double DamagePerOnePetDurability { get; set; }

    /// <summary>Gets or sets the DuelConfiguration.</summary>
    public virtual RENVOLOR.DataModel.Configuration.DuelConfiguration? DuelConfiguration { get; set; }

    /// <summary>Gets or sets the ExcellentDropLevelBonus.</summary>
    public virtual byte ExcellentDropLevelBonus { get; set; }

    /// <summary>Gets or sets the ExcellentItemDropLevelDelta.</summary>
    public virtual byte ExcellentItemDropLevelDelta { get; set; }

    /// <summary>Gets or sets the ExperienceFormula.</summary>
    public virtual string ExperienceFormula { get; set; } = string.Empty;

    /// <summary>Gets or sets the ExperienceRate.</summary>
    public virtual float ExperienceRate { get; set; }

    /// <summary>Gets or sets the HitsPerOneItemDurability.</summary>
    public virtual double HitsPerOneItemDurability { get; set; }

    /// <summary>Gets or sets the InfoRange.</summary>
    public virtual byte InfoRange { get; set; }

    /// <summary>Gets or sets the ItemDropDuration.</summary>
    public virtual TimeSpan ItemDropDuration { get; set; }

    /// <summary>Gets or sets the LetterSendPrice.</summary>
    public virtual int LetterSendPrice { get; set; }

    /// <summary>Gets or sets the MasterExperienceFormula.</summary>
    public virtual string MasterExperienceFormula { get; set; } = string.Empty;

    /// <summary>Gets or sets the MasterExperienceRate.</summary>
    public virtual float MasterExperienceRate { get; set; }

    /// <summary>Gets or sets the MaximumCharactersPerAccount.</summary>
    public virtual byte MaximumCharactersPerAccount { get; set; }

    /// <summary>Gets or sets the MaximumInventoryMoney.</summary>
    public virtual int MaximumInventoryMoney { get; set; }

    /// <summary>Gets or sets the MaximumItemOptionLevelDrop.</summary>
    public virtual byte MaximumItemOptionLevelDrop { get; set; }

    /// <summary>Gets or sets the MaximumLetters.</summary>
    public virtual int MaximumLetters { get; set; }

    /// <summary>Gets or sets the MaximumLevel.</summary>
    public virtual short MaximumLevel { get; set; }

    /// <summary>Gets or sets the MaximumMasterLevel.</summary>
    public virtual short MaximumMasterLevel { get; set; }

    /// <summary>Gets or sets the MaximumPartySize.</summary>
    public virtual byte MaximumPartySize { get; set; }

    /// <summary>Gets or sets the MaximumPasswordLength.</summary>
    public virtual int MaximumPasswordLength { get; set; }

    /// <summary>Gets or sets the MaximumVaultMoney.</summary>
    public virtual int MaximumVaultMoney { get; set; }

    /// <summary>Gets or sets the MinimumMonsterLevelForMasterExperience.</summary>
    public virtual byte MinimumMonsterLevelForMasterExperience { get; set; }

    /// <summary>Gets or sets the MoneyDropDuration.</summary>
    public virtual TimeSpan MoneyDropDuration { get; set; }

    /// <summary>Gets or sets the PreventExperienceOverflow.</summary>
    public virtual bool PreventExperienceOverflow { get; set; }

    /// <summary>Gets or sets the RecoveryInterval.</summary>
    public virtual int RecoveryInterval { get; set; }

    /// <summary>Gets or sets the ShouldDropMoney.</summary>
    public virtual bool ShouldDropMoney { get; set; }

    /// <summary>Gets or sets the Attributes.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.AttributeSystem.AttributeDefinition> Attributes { get; protected set; } = null!;

    /// <summary>Gets or sets the CharacterClasses.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.CharacterClass> CharacterClasses { get; protected set; } = null!;

    /// <summary>Gets or sets the DropItemGroups.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.DropItemGroup> DropItemGroups { get; protected set; } = null!;

    /// <summary>Gets or sets the GlobalAttributeCombinations.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.AttributeSystem.AttributeRelationship> GlobalAttributeCombinations { get; protected set; } = null!;

    /// <summary>Gets or sets the GlobalBaseAttributeValues.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.AttributeSystem.ConstValueAttribute> GlobalBaseAttributeValues { get; protected set; } = null!;

    /// <summary>Gets or sets the ItemLevelBonusTables.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemLevelBonusTable> ItemLevelBonusTables { get; protected set; } = null!;

    /// <summary>Gets or sets the ItemOptionCombinationBonuses.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemOptionCombinationBonus> ItemOptionCombinationBonuses { get; protected set; } = null!;

    /// <summary>Gets or sets the ItemOptionTypes.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemOptionType> ItemOptionTypes { get; protected set; } = null!;

    /// <summary>Gets or sets the ItemOptions.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition> ItemOptions { get; protected set; } = null!;

    /// <summary>Gets or sets the ItemPriceDefinitions.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemPriceDefinition> ItemPriceDefinitions { get; protected set; } = null!;

    /// <summary>Gets or sets the ItemSetGroups.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemSetGroup> ItemSetGroups { get; protected set; } = null!;

    /// <summary>Gets or sets the ItemSlotTypes.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemSlotType> ItemSlotTypes { get; protected set; } = null!;

    /// <summary>Gets or sets the ItemStatProfiles.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemStatProfile> ItemStatProfiles { get; protected set; } = null!;

    /// <summary>Gets or sets the Items.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemDefinition> Items { get; protected set; } = null!;

    /// <summary>Gets or sets the JewelMixes.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.JewelMix> JewelMixes { get; protected set; } = null!;

    /// <summary>Gets or sets the MagicEffects.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.MagicEffectDefinition> MagicEffects { get; protected set; } = null!;

    /// <summary>Gets or sets the Maps.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.GameMapDefinition> Maps { get; protected set; } = null!;

    /// <summary>Gets or sets the MasterSkillRoots.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.MasterSkillRoot> MasterSkillRoots { get; protected set; } = null!;

    /// <summary>Gets or sets the MiniGameDefinitions.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.MiniGameDefinition> MiniGameDefinitions { get; protected set; } = null!;

    /// <summary>Gets or sets the Monsters.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.MonsterDefinition> Monsters { get; protected set; } = null!;

    /// <summary>Gets or sets the PlugInConfigurations.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.PlugIns.PlugInConfiguration> PlugInConfigurations { get; protected set; } = null!;

    /// <summary>Gets or sets the Skills.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Skill> Skills { get; protected set; } = null!;

    /// <summary>Gets or sets the WarpList.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.WarpInfo> WarpList { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual GameConfiguration Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // The new instance starts from the property initializers: numbers zero, flags false, the
        // three strings empty, single references null, and each collection property null.
        // AssignValuesOf skips a collection that is null on the target, so the copy only gets
        // contents for the collections that are non-null on it when the next line runs.
        var clone = new GameConfiguration();
        // The caller's gameConfiguration is forwarded, not the new clone, so every nested Clone
        // call inside AssignValuesOf is made for that argument while this instance serves as the
        // source.
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(GameConfiguration other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // Scalar settings are copied first and by value. For example, a source ExperienceRate of
        // 1.5 and MaximumPartySize of 5 give the same numbers on the target, and later edits to
        // either instance do not affect the other.
        this.AncientDropLevelBonus = other.AncientDropLevelBonus;
        this.AreaSkillHitsPlayer = other.AreaSkillHitsPlayer;
        // CashShopConfiguration, CastleSiegeConfiguration and DuelConfiguration are copied as
        // references, not cloned. Both configurations then point at one object, so a change made
        // through one is seen through the other, and a null source value makes the target null.
        this.CashShopConfiguration = other.CashShopConfiguration;
        this.CastleSiegeConfiguration = other.CastleSiegeConfiguration;
        // CharacterNameRegex, ExperienceFormula and MasterExperienceFormula are copied verbatim;
        // nothing here parses or checks them, so an invalid pattern or formula passes through
        // unchanged.
        this.CharacterNameRegex = other.CharacterNameRegex;
        this.ClampMoneyOnPickup = other.ClampMoneyOnPickup;
        this.DamagePerOneItemDurability = other.DamagePerOneItemDurability;
        this.DamagePerOnePetDurability = other.DamagePerOnePetDurability;
        this.DuelConfiguration = other.DuelConfiguration;
        this.ExcellentDropLevelBonus = other.ExcellentDropLevelBonus;
        this.ExcellentItemDropLevelDelta = other.ExcellentItemDropLevelDelta;
        this.ExperienceFormula = other.ExperienceFormula;
        this.ExperienceRate = other.ExperienceRate;
        this.HitsPerOneItemDurability = other.HitsPerOneItemDurability;
        this.InfoRange = other.InfoRange;
        this.ItemDropDuration = other.ItemDropDuration;
        this.LetterSendPrice = other.LetterSendPrice;
        this.MasterExperienceFormula = other.MasterExperienceFormula;
        this.MasterExperienceRate = other.MasterExperienceRate;
        this.MaximumCharactersPerAccount = other.MaximumCharactersPerAccount;
        // MaximumInventoryMoney and MaximumVaultMoney are int, so limits above 2,147,483,647
        // cannot be stored; both are copied without any range check.
        this.MaximumInventoryMoney = other.MaximumInventoryMoney;
        this.MaximumItemOptionLevelDrop = other.MaximumItemOptionLevelDrop;
        this.MaximumLetters = other.MaximumLetters;
        // MaximumLevel and MaximumMasterLevel are short and copied as is; nothing here ties them
        // to each other or to the experience formulas.
        this.MaximumLevel = other.MaximumLevel;
        this.MaximumMasterLevel = other.MaximumMasterLevel;
        this.MaximumPartySize = other.MaximumPartySize;
        this.MaximumPasswordLength = other.MaximumPasswordLength;
        this.MaximumVaultMoney = other.MaximumVaultMoney;
        this.MinimumMonsterLevelForMasterExperience = other.MinimumMonsterLevelForMasterExperience;
        this.MoneyDropDuration = other.MoneyDropDuration;
        this.PreventExperienceOverflow = other.PreventExperienceOverflow;
        this.RecoveryInterval = other.RecoveryInterval;
        this.ShouldDropMoney = other.ShouldDropMoney;
        // This guard requires both collections to exist, so if either side is null nothing changes
        // and no exception is thrown. When both exist, the target ends with exactly the source's
        // instances: a target holding 5 attributes and a source holding 3 ends with those same 3
        // objects, not copies.
        if (this.Attributes is not null && other.Attributes is not null)
        {
            // Clearing before the loop makes the assignment a replacement. Without it, repeating
            // AssignValuesOf with the same source would append the same entries again and
            // duplicate them.
            this.Attributes.Clear();
            foreach (var item in other.Attributes)
            {
                this.Attributes.Add(item);
            }
        }

        // Each source class is passed through its Clone with gameConfiguration and the returned
        // object is added. Items are added in the source collection's enumeration order.
        if (this.CharacterClasses is not null && other.CharacterClasses is not null)
        {
            this.CharacterClasses.Clear();
            foreach (var item in other.CharacterClasses)
            {
                this.CharacterClasses.Add(item.Clone(gameConfiguration));
            }
        }

        // DropItemGroups are cloned here, whereas a cloned GameMapDefinition adds the source map's
        // drop groups by reference. After a full copy, maps in the target can therefore point at
        // groups of the source configuration rather than at these new clones.
        if (this.DropItemGroups is not null && other.DropItemGroups is not null)
        {
            this.DropItemGroups.Clear();
            foreach (var item in other.DropItemGroups)
            {
                this.DropItemGroups.Add(item.Clone(gameConfiguration));
            }
        }

        // Like Attributes, GlobalAttributeCombinations keeps the source's relationship objects
        // instead of cloning them, so both configurations share those entries.
        if (this.GlobalAttributeCombinations is not null && other.GlobalAttributeCombinations is not null)
        {
            this.GlobalAttributeCombinations.Clear();
            foreach (var item in other.GlobalAttributeCombinations)
            {
                this.GlobalAttributeCombinations.Add(item);
            }
        }

        // GlobalBaseAttributeValues entries are shared as well, so editing a ConstValueAttribute
        // reached through the copy changes the one seen by the source.
        if (this.GlobalBaseAttributeValues is not null && other.GlobalBaseAttributeValues is not null)
        {
            this.GlobalBaseAttributeValues.Clear();
            foreach (var item in other.GlobalBaseAttributeValues)
            {
                this.GlobalBaseAttributeValues.Add(item);
            }
        }

        // From ItemLevelBonusTables to WarpList every collection follows the cloning pattern. An
        // empty source collection clears the target to zero entries, while a null source
        // collection leaves the target's current entries in place.
        if (this.ItemLevelBonusTables is not null && other.ItemLevelBonusTables is not null)
        {
            this.ItemLevelBonusTables.Clear();
            foreach (var item in other.ItemLevelBonusTables)
            {
                this.ItemLevelBonusTables.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.ItemOptionCombinationBonuses is not null && other.ItemOptionCombinationBonuses is not null)
        {
            this.ItemOptionCombinationBonuses.Clear();
            foreach (var item in other.ItemOptionCombinationBonuses)
            {
                this.ItemOptionCombinationBonuses.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.ItemOptionTypes is not null && other.ItemOptionTypes is not null)
        {
            this.ItemOptionTypes.Clear();
            foreach (var item in other.ItemOptionTypes)
            {
                this.ItemOptionTypes.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.ItemOptions is not null && other.ItemOptions is not null)
        {
            this.ItemOptions.Clear();
            foreach (var item in other.ItemOptions)
            {
                this.ItemOptions.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.ItemPriceDefinitions is not null && other.ItemPriceDefinitions is not null)
        {
            this.ItemPriceDefinitions.Clear();
            foreach (var item in other.ItemPriceDefinitions)
            {
                this.ItemPriceDefinitions.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.ItemSetGroups is not null && other.ItemSetGroups is not null)
        {
            this.ItemSetGroups.Clear();
            foreach (var item in other.ItemSetGroups)
            {
                this.ItemSetGroups.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.ItemSlotTypes is not null && other.ItemSlotTypes is not null)
        {
            this.ItemSlotTypes.Clear();
            foreach (var item in other.ItemSlotTypes)
            {
                this.ItemSlotTypes.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.ItemStatProfiles is not null && other.ItemStatProfiles is not null)
        {
            this.ItemStatProfiles.Clear();
            foreach (var item in other.ItemStatProfiles)
            {
                this.ItemStatProfiles.Add(item.Clone(gameConfiguration));
            }
        }

        // Each ItemDefinition goes through its own Clone with the same gameConfiguration, so the
        // entry count matches the source: 100 items in other give 100 Clone results here.
        if (this.Items is not null && other.Items is not null)
        {
            this.Items.Clear();
            foreach (var item in other.Items)
            {
                this.Items.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.JewelMixes is not null && other.JewelMixes is not null)
        {
            this.JewelMixes.Clear();
            foreach (var item in other.JewelMixes)
            {
                this.JewelMixes.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.MagicEffects is not null && other.MagicEffects is not null)
        {
            this.MagicEffects.Clear();
            foreach (var item in other.MagicEffects)
            {
                this.MagicEffects.Add(item.Clone(gameConfiguration));
            }
        }

        // Maps go through GameMapDefinition.Clone, which builds a new map, clones its gates, spawn
        // areas, requirements, power-ups and terrain variants, but copies BattleZone, SafezoneMap
        // and terrain byte arrays by reference. A cloned map's SafezoneMap therefore still names
        // the source's map object, not its clone in this collection.
        if (this.Maps is not null && other.Maps is not null)
        {
            this.Maps.Clear();
            foreach (var item in other.Maps)
            {
                this.Maps.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.MasterSkillRoots is not null && other.MasterSkillRoots is not null)
        {
            this.MasterSkillRoots.Clear();
            foreach (var item in other.MasterSkillRoots)
            {
                this.MasterSkillRoots.Add(item.Clone(gameConfiguration));
            }
        }

        // When the target's MiniGameDefinitions is null but the source holds definitions, they are
        // left out of the copy without any error.
        if (this.MiniGameDefinitions is not null && other.MiniGameDefinitions is not null)
        {
            this.MiniGameDefinitions.Clear();
            foreach (var item in other.MiniGameDefinitions)
            {
                this.MiniGameDefinitions.Add(item.Clone(gameConfiguration));
            }
        }

        // Monsters, like the other cloned collections, are rebuilt on each call. Calling
        // AssignValuesOf twice with the same source produces two rounds of Clone results, and the
        // second replaces the first.
        if (this.Monsters is not null && other.Monsters is not null)
        {
            this.Monsters.Clear();
            foreach (var item in other.Monsters)
            {
                this.Monsters.Add(item.Clone(gameConfiguration));
            }
        }

        // Plug-in configurations are taken from each entry's Clone rather than shared like
        // Attributes.
        if (this.PlugInConfigurations is not null && other.PlugInConfigurations is not null)
        {
            this.PlugInConfigurations.Clear();
            foreach (var item in other.PlugInConfigurations)
            {
                this.PlugInConfigurations.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.Skills is not null && other.Skills is not null)
        {
            this.Skills.Clear();
            foreach (var item in other.Skills)
            {
                this.Skills.Add(item.Clone(gameConfiguration));
            }
        }

        // WarpList is the last collection refilled; no further step or validation follows once it
        // is done.
        if (this.WarpList is not null && other.WarpList is not null)
        {
            this.WarpList.Clear();
            foreach (var item in other.WarpList)
            {
                this.WarpList.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
