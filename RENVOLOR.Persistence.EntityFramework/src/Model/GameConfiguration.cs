namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.GameConfiguration"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(GameConfiguration), Schema = "config")]
internal partial class GameConfiguration : RENVOLOR.DataModel.Configuration.GameConfiguration, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets the mapped collection behind <see cref="Attributes"/>.</summary>
    public ICollection<AttributeDefinition> RawAttributes { get; } = new List<AttributeDefinition>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.AttributeSystem.AttributeDefinition> Attributes => base.Attributes ??= new CollectionAdapter<RENVOLOR.AttributeSystem.AttributeDefinition, AttributeDefinition>(this.RawAttributes);

    /// <summary>Gets or sets the key of <see cref="CashShopConfiguration"/>.</summary>
    public Guid? CashShopConfigurationId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="CashShopConfiguration"/>.</summary>
    [ForeignKey(nameof(CashShopConfigurationId))]
    public CashShopConfiguration? RawCashShopConfiguration
    {
        get => base.CashShopConfiguration as CashShopConfiguration;
        set => base.CashShopConfiguration = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.CashShopConfiguration? CashShopConfiguration
    {
        get => base.CashShopConfiguration;
        set
        {
            base.CashShopConfiguration = value;
            this.CashShopConfigurationId = this.RawCashShopConfiguration?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="CastleSiegeConfiguration"/>.</summary>
    public Guid? CastleSiegeConfigurationId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="CastleSiegeConfiguration"/>.</summary>
    [ForeignKey(nameof(CastleSiegeConfigurationId))]
    public CastleSiegeConfiguration? RawCastleSiegeConfiguration
    {
        get => base.CastleSiegeConfiguration as CastleSiegeConfiguration;
        set => base.CastleSiegeConfiguration = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration? CastleSiegeConfiguration
    {
        get => base.CastleSiegeConfiguration;
        set
        {
            base.CastleSiegeConfiguration = value;
            this.CastleSiegeConfigurationId = this.RawCastleSiegeConfiguration?.Id;
        }
    }

    /// <summary>Gets the mapped collection behind <see cref="CharacterClasses"/>.</summary>
    public ICollection<CharacterClass> RawCharacterClasses { get; } = new List<CharacterClass>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.CharacterClass> CharacterClasses => base.CharacterClasses ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.CharacterClass, CharacterClass>(this.RawCharacterClasses);

    /// <summary>Gets the mapped collection behind <see cref="DropItemGroups"/>.</summary>
    public ICollection<DropItemGroup> RawDropItemGroups { get; } = new List<DropItemGroup>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.DropItemGroup> DropItemGroups => base.DropItemGroups ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.DropItemGroup, DropItemGroup>(this.RawDropItemGroups);

    /// <summary>Gets or sets the key of <see cref="DuelConfiguration"/>.</summary>
    public Guid? DuelConfigurationId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="DuelConfiguration"/>.</summary>
    [ForeignKey(nameof(DuelConfigurationId))]
    public DuelConfiguration? RawDuelConfiguration
    {
        get => base.DuelConfiguration as DuelConfiguration;
        set => base.DuelConfiguration = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.DuelConfiguration? DuelConfiguration
    {
        get => base.DuelConfiguration;
        set
        {
            base.DuelConfiguration = value;
            this.DuelConfigurationId = this.RawDuelConfiguration?.Id;
        }
    }

    /// <summary>Gets the mapped collection behind <see cref="GlobalAttributeCombinations"/>.</summary>
    public ICollection<AttributeRelationship> RawGlobalAttributeCombinations { get; } = new List<AttributeRelationship>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.AttributeSystem.AttributeRelationship> GlobalAttributeCombinations => base.GlobalAttributeCombinations ??= new CollectionAdapter<RENVOLOR.AttributeSystem.AttributeRelationship, AttributeRelationship>(this.RawGlobalAttributeCombinations);

    /// <summary>Gets the mapped collection behind <see cref="GlobalBaseAttributeValues"/>.</summary>
    public ICollection<ConstValueAttribute> RawGlobalBaseAttributeValues { get; } = new List<ConstValueAttribute>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.AttributeSystem.ConstValueAttribute> GlobalBaseAttributeValues => base.GlobalBaseAttributeValues ??= new CollectionAdapter<RENVOLOR.AttributeSystem.ConstValueAttribute, ConstValueAttribute>(this.RawGlobalBaseAttributeValues);

    /// <summary>Gets the mapped collection behind <see cref="ItemLevelBonusTables"/>.</summary>
    public ICollection<ItemLevelBonusTable> RawItemLevelBonusTables { get; } = new List<ItemLevelBonusTable>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.ItemLevelBonusTable> ItemLevelBonusTables => base.ItemLevelBonusTables ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Items.ItemLevelBonusTable, ItemLevelBonusTable>(this.RawItemLevelBonusTables);

    /// <summary>Gets the mapped collection behind <see cref="ItemOptionCombinationBonuses"/>.</summary>
    public ICollection<ItemOptionCombinationBonus> RawItemOptionCombinationBonuses { get; } = new List<ItemOptionCombinationBonus>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.ItemOptionCombinationBonus> ItemOptionCombinationBonuses => base.ItemOptionCombinationBonuses ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Items.ItemOptionCombinationBonus, ItemOptionCombinationBonus>(this.RawItemOptionCombinationBonuses);

    /// <summary>Gets the mapped collection behind <see cref="ItemOptionTypes"/>.</summary>
    public ICollection<ItemOptionType> RawItemOptionTypes { get; } = new List<ItemOptionType>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.ItemOptionType> ItemOptionTypes => base.ItemOptionTypes ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Items.ItemOptionType, ItemOptionType>(this.RawItemOptionTypes);

    /// <summary>Gets the mapped collection behind <see cref="ItemOptions"/>.</summary>
    public ICollection<ItemOptionDefinition> RawItemOptions { get; } = new List<ItemOptionDefinition>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition> ItemOptions => base.ItemOptions ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition, ItemOptionDefinition>(this.RawItemOptions);

    /// <summary>Gets the mapped collection behind <see cref="ItemPriceDefinitions"/>.</summary>
    public ICollection<ItemPriceDefinition> RawItemPriceDefinitions { get; } = new List<ItemPriceDefinition>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.ItemPriceDefinition> ItemPriceDefinitions => base.ItemPriceDefinitions ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Items.ItemPriceDefinition, ItemPriceDefinition>(this.RawItemPriceDefinitions);

    /// <summary>Gets the mapped collection behind <see cref="ItemSetGroups"/>.</summary>
    public ICollection<ItemSetGroup> RawItemSetGroups { get; } = new List<ItemSetGroup>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.ItemSetGroup> ItemSetGroups => base.ItemSetGroups ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Items.ItemSetGroup, ItemSetGroup>(this.RawItemSetGroups);

    /// <summary>Gets the mapped collection behind <see cref="ItemSlotTypes"/>.</summary>
    public ICollection<ItemSlotType> RawItemSlotTypes { get; } = new List<ItemSlotType>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.ItemSlotType> ItemSlotTypes => base.ItemSlotTypes ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Items.ItemSlotType, ItemSlotType>(this.RawItemSlotTypes);

    /// <summary>Gets the mapped collection behind <see cref="ItemStatProfiles"/>.</summary>
    public ICollection<ItemStatProfile> RawItemStatProfiles { get; } = new List<ItemStatProfile>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.ItemStatProfile> ItemStatProfiles => base.ItemStatProfiles ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Items.ItemStatProfile, ItemStatProfile>(this.RawItemStatProfiles);

    /// <summary>Gets the mapped collection behind <see cref="Items"/>.</summary>
    public ICollection<ItemDefinition> RawItems { get; } = new List<ItemDefinition>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.ItemDefinition> Items => base.Items ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Items.ItemDefinition, ItemDefinition>(this.RawItems);

    /// <summary>Gets the mapped collection behind <see cref="JewelMixes"/>.</summary>
    public ICollection<JewelMix> RawJewelMixes { get; } = new List<JewelMix>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.JewelMix> JewelMixes => base.JewelMixes ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.JewelMix, JewelMix>(this.RawJewelMixes);

    /// <summary>Gets the mapped collection behind <see cref="MagicEffects"/>.</summary>
    public ICollection<MagicEffectDefinition> RawMagicEffects { get; } = new List<MagicEffectDefinition>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.MagicEffectDefinition> MagicEffects => base.MagicEffects ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.MagicEffectDefinition, MagicEffectDefinition>(this.RawMagicEffects);

    /// <summary>Gets the mapped collection behind <see cref="Maps"/>.</summary>
    public ICollection<GameMapDefinition> RawMaps { get; } = new List<GameMapDefinition>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.GameMapDefinition> Maps => base.Maps ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.GameMapDefinition, GameMapDefinition>(this.RawMaps);

    /// <summary>Gets the mapped collection behind <see cref="MasterSkillRoots"/>.</summary>
    public ICollection<MasterSkillRoot> RawMasterSkillRoots { get; } = new List<MasterSkillRoot>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.MasterSkillRoot> MasterSkillRoots => base.MasterSkillRoots ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.MasterSkillRoot, MasterSkillRoot>(this.RawMasterSkillRoots);

    /// <summary>Gets the mapped collection behind <see cref="MiniGameDefinitions"/>.</summary>
    public ICollection<MiniGameDefinition> RawMiniGameDefinitions { get; } = new List<MiniGameDefinition>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.MiniGameDefinition> MiniGameDefinitions => base.MiniGameDefinitions ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.MiniGameDefinition, MiniGameDefinition>(this.RawMiniGameDefinitions);

    /// <summary>Gets the mapped collection behind <see cref="Monsters"/>.</summary>
    public ICollection<MonsterDefinition> RawMonsters { get; } = new List<MonsterDefinition>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.MonsterDefinition> Monsters => base.Monsters ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.MonsterDefinition, MonsterDefinition>(this.RawMonsters);

    /// <summary>Gets the mapped collection behind <see cref="PlugInConfigurations"/>.</summary>
    public ICollection<PlugInConfiguration> RawPlugInConfigurations { get; } = new List<PlugInConfiguration>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.PlugIns.PlugInConfiguration> PlugInConfigurations => base.PlugInConfigurations ??= new CollectionAdapter<RENVOLOR.PlugIns.PlugInConfiguration, PlugInConfiguration>(this.RawPlugInConfigurations);

    /// <summary>Gets the mapped collection behind <see cref="Skills"/>.</summary>
    public ICollection<Skill> RawSkills { get; } = new List<Skill>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Skill> Skills => base.Skills ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Skill, Skill>(this.RawSkills);

    /// <summary>Gets the mapped collection behind <see cref="WarpList"/>.</summary>
    public ICollection<WarpInfo> RawWarpList { get; } = new List<WarpInfo>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.WarpInfo> WarpList => base.WarpList ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.WarpInfo, WarpInfo>(this.RawWarpList);

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
