/*
 * Turns the data-model item definition into a JSON-ready object whose references and collections
 * are typed as basic models. Each base property is marked JsonIgnore. A Raw twin with the JSON
 * name stands in for it: single references such as the consume effect, slot, price, skill and stat
 * profile are read through a type test and written directly to the base, while the six collections
 * are held in plain lists wrapped by adapters that the base properties cache on first access.
 * Replacing a collection copies its items into the existing adapter. A Guid Id governs equality,
 * hashing and clone identity.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.Items.ItemDefinition"/> which is serialized as JSON with resolved references.
/// </summary>
public class ItemDefinition : global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition, IIdentifiable, IConvertibleTo<ItemDefinition>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="ConsumeEffect"/> as its basic model.</summary>
    [JsonPropertyName("consumeEffect")]
    public MagicEffectDefinition? RawConsumeEffect
    {
        // Reads as null when the effect is not a basic-model MagicEffectDefinition, so such an
        // effect is not written under this JSON name.
        get => this.ConsumeEffect as MagicEffectDefinition;
        // The ! only suppresses the nullability warning; null still flows through to the base and
        // clears the effect.
        set => this.ConsumeEffect = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.MagicEffectDefinition? ConsumeEffect
    {
        get => base.ConsumeEffect;
        set => base.ConsumeEffect = value;
    }

    /// <summary>Gets or sets <see cref="ItemSlot"/> as its basic model.</summary>
    [JsonPropertyName("itemSlot")]
    public ItemSlotType? RawItemSlot
    {
        // Only basic-model ItemSlotType instances survive the cast; others read as null.
        get => this.ItemSlot as ItemSlotType;
        set => this.ItemSlot = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemSlotType? ItemSlot
    {
        get => base.ItemSlot;
        set => base.ItemSlot = value;
    }

    /// <summary>Gets or sets <see cref="PriceDefinition"/> as its basic model.</summary>
    [JsonPropertyName("priceDefinition")]
    public ItemPriceDefinition? RawPriceDefinition
    {
        // Same type filter, for price definitions.
        get => this.PriceDefinition as ItemPriceDefinition;
        set => this.PriceDefinition = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemPriceDefinition? PriceDefinition
    {
        get => base.PriceDefinition;
        set => base.PriceDefinition = value;
    }

    /// <summary>Gets or sets <see cref="Skill"/> as its basic model.</summary>
    [JsonPropertyName("skill")]
    public Skill? RawSkill
    {
        // The cast resolves to the Skill type, not the property of the same name, and drops skills
        // of any other concrete type.
        get => this.Skill as Skill;
        set => this.Skill = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Skill? Skill
    {
        get => base.Skill;
        set => base.Skill = value;
    }

    /// <summary>Gets or sets <see cref="StatProfile"/> as its basic model.</summary>
    [JsonPropertyName("statProfile")]
    public ItemStatProfile? RawStatProfile
    {
        // Same type filter, for stat profiles.
        get => this.StatProfile as ItemStatProfile;
        set => this.StatProfile = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemStatProfile? StatProfile
    {
        get => base.StatProfile;
        set => base.StatProfile = value;
    }

    /// <summary>Gets the serialized items of <see cref="BasePowerUpAttributes"/>.</summary>
    [JsonPropertyName("basePowerUpAttributes")]
    public ICollection<ItemBasePowerUpDefinition> RawBasePowerUpAttributes { get; } = new List<ItemBasePowerUpDefinition>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.ItemBasePowerUpDefinition> BasePowerUpAttributes
    {
        // Created only while the base property is null, then cached, so data-model code and the
        // serializer share RawBasePowerUpAttributes through one adapter.
        get => base.BasePowerUpAttributes ?? (base.BasePowerUpAttributes = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.ItemBasePowerUpDefinition, ItemBasePowerUpDefinition>(this.RawBasePowerUpAttributes));
        protected set
        {
            // Going through the getter makes sure the adapter exists; clearing then adding each
            // item keeps the Raw list as the storage instead of swapping in the given collection.
            this.BasePowerUpAttributes.Clear();
            foreach (var item in value)
            {
                this.BasePowerUpAttributes.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="DropItems"/>.</summary>
    [JsonPropertyName("dropItems")]
    public ICollection<ItemDropItemGroup> RawDropItems { get; } = new List<ItemDropItemGroup>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.ItemDropItemGroup> DropItems
    {
        // Same lazy adapter pattern, over RawDropItems.
        get => base.DropItems ?? (base.DropItems = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.ItemDropItemGroup, ItemDropItemGroup>(this.RawDropItems));
        protected set
        {
            // The old drop groups are removed before the new ones are added in order.
            this.DropItems.Clear();
            foreach (var item in value)
            {
                this.DropItems.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="PossibleItemOptions"/>.</summary>
    [JsonPropertyName("possibleItemOptions")]
    public ICollection<ItemOptionDefinition> RawPossibleItemOptions { get; } = new List<ItemOptionDefinition>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition> PossibleItemOptions
    {
        // Same lazy adapter, over RawPossibleItemOptions.
        get => base.PossibleItemOptions ?? (base.PossibleItemOptions = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition, ItemOptionDefinition>(this.RawPossibleItemOptions));
        protected set
        {
            this.PossibleItemOptions.Clear();
            foreach (var item in value)
            {
                this.PossibleItemOptions.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="PossibleItemSetGroups"/>.</summary>
    [JsonPropertyName("possibleItemSetGroups")]
    public ICollection<ItemSetGroup> RawPossibleItemSetGroups { get; } = new List<ItemSetGroup>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.ItemSetGroup> PossibleItemSetGroups
    {
        // Same lazy adapter, over RawPossibleItemSetGroups.
        get => base.PossibleItemSetGroups ?? (base.PossibleItemSetGroups = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.ItemSetGroup, ItemSetGroup>(this.RawPossibleItemSetGroups));
        protected set
        {
            this.PossibleItemSetGroups.Clear();
            foreach (var item in value)
            {
                this.PossibleItemSetGroups.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="QualifiedCharacters"/>.</summary>
    [JsonPropertyName("qualifiedCharacters")]
    public ICollection<CharacterClass> RawQualifiedCharacters { get; } = new List<CharacterClass>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.CharacterClass> QualifiedCharacters
    {
        // Same lazy adapter, over RawQualifiedCharacters.
        get => base.QualifiedCharacters ?? (base.QualifiedCharacters = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.CharacterClass, CharacterClass>(this.RawQualifiedCharacters));
        protected set
        {
            this.QualifiedCharacters.Clear();
            foreach (var item in value)
            {
                this.QualifiedCharacters.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="Requirements"/>.</summary>
    [JsonPropertyName("requirements")]
    public ICollection<AttributeRequirement> RawRequirements { get; } = new List<AttributeRequirement>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.AttributeRequirement> Requirements
    {
        // Same lazy adapter, over RawRequirements.
        get => base.Requirements ?? (base.Requirements = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.AttributeRequirement, AttributeRequirement>(this.RawRequirements));
        protected set
        {
            // Contents are replaced, not the collection object, so the cached adapter remains
            // valid.
            this.Requirements.Clear();
            foreach (var item in value)
            {
                this.Requirements.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // A basic-model ItemDefinition is created so that the clone still has the Raw properties
        // and lists the serializer writes.
        var clone = new ItemDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // Assigned after all base values are copied, from GetId on the source, so the clone keeps
        // that identity.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Any IIdentifiable with an equal Id is equal, even of another type; non-identifiable
        // objects fall back to base.Equals.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Because only the Id is hashed, changing Id while the definition is a key in a dictionary
        // or hash set makes it unreachable there.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public ItemDefinition Convert()
    {
        // Meets IConvertibleTo by returning itself, since no conversion is needed.
        return this;
    }
}
