/*
 * Adapts the data model's game configuration for JSON persistence by pairing each reference or
 * collection it exposes with a Raw twin that has a JSON name and is typed as the basic model. For
 * single references, the Raw property only casts and forwards to the overridden base property,
 * which the serializer ignores, so both views share one stored value. For collections, the Raw
 * list holds the data. The overridden base-typed collection is built on first read as a
 * CollectionAdapter over that list and cached in the base property. Equality, hashing and cloning
 * all hinge on Id.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.GameConfiguration"/> which is serialized as JSON with resolved references.
/// </summary>
public class GameConfiguration : global::RENVOLOR.DataModel.Configuration.GameConfiguration, IIdentifiable, IConvertibleTo<GameConfiguration>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="CashShopConfiguration"/> as its basic model.</summary>
    [JsonPropertyName("cashShopConfiguration")]
    public CashShopConfiguration? RawCashShopConfiguration
    {
        // Uses 'as' rather than a cast: if the base property holds a data-model instance that is
        // not this basic-model type, this getter returns null, and the serializer sees null under
        // "cashShopConfiguration".
        get => this.CashShopConfiguration as CashShopConfiguration;
        // Writes through the overridden property, so the value lands in the same base storage that
        // the data-model view reads. A null assignment still clears it, because the null-forgiving
        // operator only silences the compiler warning.
        set => this.CashShopConfiguration = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.CashShopConfiguration? CashShopConfiguration
    {
        // Marked JsonIgnore so the serializer meets this reference only once, through the Raw
        // property above; the override itself only forwards to base storage.
        get => base.CashShopConfiguration;
        set => base.CashShopConfiguration = value;
    }

    /// <summary>Gets or sets <see cref="CastleSiegeConfiguration"/> as its basic model.</summary>
    [JsonPropertyName("castleSiegeConfiguration")]
    public CastleSiegeConfiguration? RawCastleSiegeConfiguration
    {
        // Same cast-and-forward pattern as the cash shop pair: reading yields null whenever the
        // stored castle siege object is not the basic-model type.
        get => this.CastleSiegeConfiguration as CastleSiegeConfiguration;
        // Assigning here and assigning the data-model property below change the same value; there
        // is no separate field behind the Raw property.
        set => this.CastleSiegeConfiguration = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.CastleSiegeConfiguration? CastleSiegeConfiguration
    {
        // Ignored by JSON so the castle siege object is not written twice, once under each
        // property name.
        get => base.CastleSiegeConfiguration;
        set => base.CastleSiegeConfiguration = value;
    }

    /// <summary>Gets or sets <see cref="DuelConfiguration"/> as its basic model.</summary>
    [JsonPropertyName("duelConfiguration")]
    public DuelConfiguration? RawDuelConfiguration
    {
        // Same pattern: the stored duel configuration is visible here only when it is the
        // basic-model type, otherwise this returns null.
        get => this.DuelConfiguration as DuelConfiguration;
        set => this.DuelConfiguration = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.DuelConfiguration? DuelConfiguration
    {
        // Forwards unchanged to the base property; JsonIgnore keeps the serializer on the
        // "duelConfiguration" name alone.
        get => base.DuelConfiguration;
        set => base.DuelConfiguration = value;
    }

    /// <summary>Gets the serialized items of <see cref="Attributes"/>.</summary>
    [JsonPropertyName("attributes")]
    public ICollection<AttributeDefinition> RawAttributes { get; } = new List<AttributeDefinition>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.AttributeSystem.AttributeDefinition> Attributes
    {
        // Lazy creation: the first read finds the base property null, builds an adapter over
        // RawAttributes and stores it. Every later read returns that same adapter, so the
        // base-typed view and the serialized list stay tied to one list instance.
        get => base.Attributes ?? (base.Attributes = new CollectionAdapter<global::RENVOLOR.AttributeSystem.AttributeDefinition, AttributeDefinition>(this.RawAttributes));
        protected set
        {
            // Reads through the getter, not the base field, so the adapter exists before clearing.
            // Contents are replaced in place because RawAttributes is get-only and cannot be
            // swapped.
            this.Attributes.Clear();
            foreach (var item in value)
            {
                // Items are added through the adapter rather than to RawAttributes, because the
                // incoming items are data-model typed while the raw list holds the basic-model
                // type.
                this.Attributes.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="CharacterClasses"/>.</summary>
    [JsonPropertyName("characterClasses")]
    public ICollection<CharacterClass> RawCharacterClasses { get; } = new List<CharacterClass>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.CharacterClass> CharacterClasses
    {
        // Same lazy wrapping for character classes: an adapter over RawCharacterClasses is cached
        // in the base property, and only a read that finds it null creates one.
        get => base.CharacterClasses ?? (base.CharacterClasses = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.CharacterClass, CharacterClass>(this.RawCharacterClasses));
        protected set
        {
            // Clears through the getter so the cached adapter, not a new collection, receives the
            // replacement items.
            this.CharacterClasses.Clear();
            foreach (var item in value)
            {
                this.CharacterClasses.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="DropItemGroups"/>.</summary>
    [JsonPropertyName("dropItemGroups")]
    public ICollection<DropItemGroup> RawDropItemGroups { get; } = new List<DropItemGroup>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.DropItemGroup> DropItemGroups
    {
        // If the base property already holds a collection assigned elsewhere, the ?? returns that
        // collection as is, and no adapter over RawDropItemGroups is made.
        get => base.DropItemGroups ?? (base.DropItemGroups = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.DropItemGroup, DropItemGroup>(this.RawDropItemGroups));
        protected set
        {
            this.DropItemGroups.Clear();
            foreach (var item in value)
            {
                this.DropItemGroups.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="GlobalAttributeCombinations"/>.</summary>
    [JsonPropertyName("globalAttributeCombinations")]
    public ICollection<AttributeRelationship> RawGlobalAttributeCombinations { get; } = new List<AttributeRelationship>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.AttributeSystem.AttributeRelationship> GlobalAttributeCombinations
    {
        // The adapter's type arguments pair the data-model relationship type with the basic-model
        // one, which is the type RawGlobalAttributeCombinations stores.
        get => base.GlobalAttributeCombinations ?? (base.GlobalAttributeCombinations = new CollectionAdapter<global::RENVOLOR.AttributeSystem.AttributeRelationship, AttributeRelationship>(this.RawGlobalAttributeCombinations));
        protected set
        {
            // As in the other setters, the existing collection object is kept and only its
            // contents change, so references that callers already hold remain valid.
            this.GlobalAttributeCombinations.Clear();
            foreach (var item in value)
            {
                this.GlobalAttributeCombinations.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="GlobalBaseAttributeValues"/>.</summary>
    [JsonPropertyName("globalBaseAttributeValues")]
    public ICollection<ConstValueAttribute> RawGlobalBaseAttributeValues { get; } = new List<ConstValueAttribute>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.AttributeSystem.ConstValueAttribute> GlobalBaseAttributeValues
    {
        // Reading this property has a side effect the first time: it assigns the base property, so
        // a later base-level read sees the adapter instead of null.
        get => base.GlobalBaseAttributeValues ?? (base.GlobalBaseAttributeValues = new CollectionAdapter<global::RENVOLOR.AttributeSystem.ConstValueAttribute, ConstValueAttribute>(this.RawGlobalBaseAttributeValues));
        protected set
        {
            this.GlobalBaseAttributeValues.Clear();
            foreach (var item in value)
            {
                this.GlobalBaseAttributeValues.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="ItemLevelBonusTables"/>.</summary>
    [JsonPropertyName("itemLevelBonusTables")]
    public ICollection<ItemLevelBonusTable> RawItemLevelBonusTables { get; } = new List<ItemLevelBonusTable>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.ItemLevelBonusTable> ItemLevelBonusTables
    {
        // Adapter over RawItemLevelBonusTables, created once and cached; later reads skip
        // construction because the base property is no longer null.
        get => base.ItemLevelBonusTables ?? (base.ItemLevelBonusTables = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.ItemLevelBonusTable, ItemLevelBonusTable>(this.RawItemLevelBonusTables));
        protected set
        {
            this.ItemLevelBonusTables.Clear();
            foreach (var item in value)
            {
                this.ItemLevelBonusTables.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="ItemOptionCombinationBonuses"/>.</summary>
    [JsonPropertyName("itemOptionCombinationBonuses")]
    public ICollection<ItemOptionCombinationBonus> RawItemOptionCombinationBonuses { get; } = new List<ItemOptionCombinationBonus>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.ItemOptionCombinationBonus> ItemOptionCombinationBonuses
    {
        // Bonus combinations follow the same lazy adapter rule, with
        // RawItemOptionCombinationBonuses as the list the serializer writes.
        get => base.ItemOptionCombinationBonuses ?? (base.ItemOptionCombinationBonuses = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.ItemOptionCombinationBonus, ItemOptionCombinationBonus>(this.RawItemOptionCombinationBonuses));
        protected set
        {
            // Emptying first means the collection ends up holding only the incoming items, not a
            // merge with the old ones.
            this.ItemOptionCombinationBonuses.Clear();
            foreach (var item in value)
            {
                this.ItemOptionCombinationBonuses.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="ItemOptionTypes"/>.</summary>
    [JsonPropertyName("itemOptionTypes")]
    public ICollection<ItemOptionType> RawItemOptionTypes { get; } = new List<ItemOptionType>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.ItemOptionType> ItemOptionTypes
    {
        // Option types are exposed through an adapter over RawItemOptionTypes, built and stored
        // the first time the base property is found null.
        get => base.ItemOptionTypes ?? (base.ItemOptionTypes = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.ItemOptionType, ItemOptionType>(this.RawItemOptionTypes));
        protected set
        {
            this.ItemOptionTypes.Clear();
            foreach (var item in value)
            {
                this.ItemOptionTypes.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="ItemOptions"/>.</summary>
    [JsonPropertyName("itemOptions")]
    public ICollection<ItemOptionDefinition> RawItemOptions { get; } = new List<ItemOptionDefinition>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition> ItemOptions
    {
        // The data-model view of item options is an adapter over RawItemOptions; since it is
        // cached, every caller works on the same object.
        get => base.ItemOptions ?? (base.ItemOptions = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition, ItemOptionDefinition>(this.RawItemOptions));
        protected set
        {
            this.ItemOptions.Clear();
            foreach (var item in value)
            {
                this.ItemOptions.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="ItemPriceDefinitions"/>.</summary>
    [JsonPropertyName("itemPriceDefinitions")]
    public ICollection<ItemPriceDefinition> RawItemPriceDefinitions { get; } = new List<ItemPriceDefinition>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.ItemPriceDefinition> ItemPriceDefinitions
    {
        // Price definitions use the same pattern: a lazily created adapter over
        // RawItemPriceDefinitions, kept in the base property.
        get => base.ItemPriceDefinitions ?? (base.ItemPriceDefinitions = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.ItemPriceDefinition, ItemPriceDefinition>(this.RawItemPriceDefinitions));
        protected set
        {
            this.ItemPriceDefinitions.Clear();
            foreach (var item in value)
            {
                this.ItemPriceDefinitions.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="ItemSetGroups"/>.</summary>
    [JsonPropertyName("itemSetGroups")]
    public ICollection<ItemSetGroup> RawItemSetGroups { get; } = new List<ItemSetGroup>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.ItemSetGroup> ItemSetGroups
    {
        // Item set groups: the first read creates and stores the adapter over RawItemSetGroups,
        // and later reads reuse it.
        get => base.ItemSetGroups ?? (base.ItemSetGroups = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.ItemSetGroup, ItemSetGroup>(this.RawItemSetGroups));
        protected set
        {
            this.ItemSetGroups.Clear();
            foreach (var item in value)
            {
                this.ItemSetGroups.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="ItemSlotTypes"/>.</summary>
    [JsonPropertyName("itemSlotTypes")]
    public ICollection<ItemSlotType> RawItemSlotTypes { get; } = new List<ItemSlotType>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.ItemSlotType> ItemSlotTypes
    {
        // Slot types: the ?? only builds an adapter while the base property is null, so assigning
        // the base property elsewhere would replace this view.
        get => base.ItemSlotTypes ?? (base.ItemSlotTypes = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.ItemSlotType, ItemSlotType>(this.RawItemSlotTypes));
        protected set
        {
            this.ItemSlotTypes.Clear();
            foreach (var item in value)
            {
                this.ItemSlotTypes.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="ItemStatProfiles"/>.</summary>
    [JsonPropertyName("itemStatProfiles")]
    public ICollection<ItemStatProfile> RawItemStatProfiles { get; } = new List<ItemStatProfile>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.ItemStatProfile> ItemStatProfiles
    {
        // Stat profiles are exposed as an adapter over RawItemStatProfiles, created once on
        // demand.
        get => base.ItemStatProfiles ?? (base.ItemStatProfiles = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.ItemStatProfile, ItemStatProfile>(this.RawItemStatProfiles));
        protected set
        {
            this.ItemStatProfiles.Clear();
            foreach (var item in value)
            {
                this.ItemStatProfiles.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="Items"/>.</summary>
    [JsonPropertyName("items")]
    public ICollection<ItemDefinition> RawItems { get; } = new List<ItemDefinition>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition> Items
    {
        // Item definitions: the cached adapter wraps RawItems, the list written under "items".
        get => base.Items ?? (base.Items = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition, ItemDefinition>(this.RawItems));
        protected set
        {
            // Clearing through the property keeps the adapter that RawItems backs instead of
            // creating a second collection.
            this.Items.Clear();
            foreach (var item in value)
            {
                this.Items.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="JewelMixes"/>.</summary>
    [JsonPropertyName("jewelMixes")]
    public ICollection<JewelMix> RawJewelMixes { get; } = new List<JewelMix>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.JewelMix> JewelMixes
    {
        // Jewel mixes follow the same lazy adapter rule over RawJewelMixes.
        get => base.JewelMixes ?? (base.JewelMixes = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.JewelMix, JewelMix>(this.RawJewelMixes));
        protected set
        {
            this.JewelMixes.Clear();
            foreach (var item in value)
            {
                this.JewelMixes.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="MagicEffects"/>.</summary>
    [JsonPropertyName("magicEffects")]
    public ICollection<MagicEffectDefinition> RawMagicEffects { get; } = new List<MagicEffectDefinition>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.MagicEffectDefinition> MagicEffects
    {
        // Magic effects are exposed through an adapter over RawMagicEffects, stored in the base
        // property on first access.
        get => base.MagicEffects ?? (base.MagicEffects = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.MagicEffectDefinition, MagicEffectDefinition>(this.RawMagicEffects));
        protected set
        {
            this.MagicEffects.Clear();
            foreach (var item in value)
            {
                this.MagicEffects.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="Maps"/>.</summary>
    [JsonPropertyName("maps")]
    public ICollection<GameMapDefinition> RawMaps { get; } = new List<GameMapDefinition>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.GameMapDefinition> Maps
    {
        // Maps: reading creates the adapter over RawMaps once; every later read returns that
        // instance.
        get => base.Maps ?? (base.Maps = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.GameMapDefinition, GameMapDefinition>(this.RawMaps));
        protected set
        {
            this.Maps.Clear();
            foreach (var item in value)
            {
                this.Maps.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="MasterSkillRoots"/>.</summary>
    [JsonPropertyName("masterSkillRoots")]
    public ICollection<MasterSkillRoot> RawMasterSkillRoots { get; } = new List<MasterSkillRoot>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.MasterSkillRoot> MasterSkillRoots
    {
        // Master skill roots follow the same pattern, with RawMasterSkillRoots as the list that
        // gets serialized.
        get => base.MasterSkillRoots ?? (base.MasterSkillRoots = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.MasterSkillRoot, MasterSkillRoot>(this.RawMasterSkillRoots));
        protected set
        {
            this.MasterSkillRoots.Clear();
            foreach (var item in value)
            {
                this.MasterSkillRoots.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="MiniGameDefinitions"/>.</summary>
    [JsonPropertyName("miniGameDefinitions")]
    public ICollection<MiniGameDefinition> RawMiniGameDefinitions { get; } = new List<MiniGameDefinition>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.MiniGameDefinition> MiniGameDefinitions
    {
        // Mini game definitions are viewed through a cached adapter over RawMiniGameDefinitions.
        get => base.MiniGameDefinitions ?? (base.MiniGameDefinitions = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.MiniGameDefinition, MiniGameDefinition>(this.RawMiniGameDefinitions));
        protected set
        {
            this.MiniGameDefinitions.Clear();
            foreach (var item in value)
            {
                this.MiniGameDefinitions.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="Monsters"/>.</summary>
    [JsonPropertyName("monsters")]
    public ICollection<MonsterDefinition> RawMonsters { get; } = new List<MonsterDefinition>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.MonsterDefinition> Monsters
    {
        // Monsters: a lazily built adapter over RawMonsters, reused after the first read.
        get => base.Monsters ?? (base.Monsters = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.MonsterDefinition, MonsterDefinition>(this.RawMonsters));
        protected set
        {
            this.Monsters.Clear();
            foreach (var item in value)
            {
                this.Monsters.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="PlugInConfigurations"/>.</summary>
    [JsonPropertyName("plugInConfigurations")]
    public ICollection<PlugInConfiguration> RawPlugInConfigurations { get; } = new List<PlugInConfiguration>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.PlugIns.PlugInConfiguration> PlugInConfigurations
    {
        // Plug-in configurations use the adapter's data-model type from the plug-in namespace,
        // backed by RawPlugInConfigurations.
        get => base.PlugInConfigurations ?? (base.PlugInConfigurations = new CollectionAdapter<global::RENVOLOR.PlugIns.PlugInConfiguration, PlugInConfiguration>(this.RawPlugInConfigurations));
        protected set
        {
            this.PlugInConfigurations.Clear();
            foreach (var item in value)
            {
                this.PlugInConfigurations.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="Skills"/>.</summary>
    [JsonPropertyName("skills")]
    public ICollection<Skill> RawSkills { get; } = new List<Skill>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Skill> Skills
    {
        // Skills follow the same lazy adapter rule over RawSkills.
        get => base.Skills ?? (base.Skills = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Skill, Skill>(this.RawSkills));
        protected set
        {
            this.Skills.Clear();
            foreach (var item in value)
            {
                this.Skills.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="WarpList"/>.</summary>
    [JsonPropertyName("warpList")]
    public ICollection<WarpInfo> RawWarpList { get; } = new List<WarpInfo>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.WarpInfo> WarpList
    {
        // Warp list: the last of the collection pairs, an adapter over RawWarpList created on
        // first read and cached.
        get => base.WarpList ?? (base.WarpList = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.WarpInfo, WarpInfo>(this.RawWarpList));
        protected set
        {
            this.WarpList.Clear();
            foreach (var item in value)
            {
                // Each incoming warp entry goes through the adapter's Add, as in every other
                // setter in this class.
                this.WarpList.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.GameConfiguration Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // Creates the basic-model type rather than the base type, so the clone again has Raw
        // properties and serializes the same way.
        var clone = new GameConfiguration();
        // The source is this instance; the gameConfiguration argument is passed on unchanged to
        // AssignValuesOf.
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.GameConfiguration other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // The base copies the data-model values first. The Id is set only afterwards, so the
        // result takes the source's Id rather than keeping the new instance's own.
        base.AssignValuesOf(other, gameConfiguration);
        // GetId is called on the base-typed source, so an Id is obtained even though that static
        // type declares no Id property. When GetId yields the source's Id, the result equals the
        // source under Equals.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Any IIdentifiable with the same Id counts as equal, even one of another type; objects
        // that are not IIdentifiable fall back to base equality. For example, a separate instance
        // given this one's Id compares equal here.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Hashes only the Id to stay consistent with Equals. Changing Id while the instance is a
        // dictionary key or in a hash set would leave it under the old hash.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public GameConfiguration Convert()
    {
        // Satisfies IConvertibleTo without any copy: the caller gets this very instance, so
        // changes made through the result affect it.
        return this;
    }
}
