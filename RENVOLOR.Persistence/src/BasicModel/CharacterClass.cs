/*
 * Persistence form of a character class whose references and collections are all exposed as types
 * from this namespace for JSON. The combo definition, home map and next generation class each pair
 * a serialized Raw property with a JSON-ignored override over the same base value. Attribute
 * combinations, base attribute values and stat attributes are stored in Raw lists, which the
 * base-typed overrides wrap with CollectionAdapter on first access. Identity, equality and hashing
 * rest on Id, which AssignValuesOf copies from the source.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.CharacterClass"/> which is serialized as JSON with resolved references.
/// </summary>
public class CharacterClass : global::RENVOLOR.DataModel.Configuration.CharacterClass, IIdentifiable, IConvertibleTo<CharacterClass>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="ComboDefinition"/> as its basic model.</summary>
    [JsonPropertyName("comboDefinition")]
    public SkillComboDefinition? RawComboDefinition
    {
        // A combo definition that is not this namespace's SkillComboDefinition reads as null, so
        // it is not written under "comboDefinition".
        get => this.ComboDefinition as SkillComboDefinition;
        set => this.ComboDefinition = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.SkillComboDefinition? ComboDefinition
    {
        get => base.ComboDefinition;
        set => base.ComboDefinition = value;
    }

    /// <summary>Gets or sets <see cref="HomeMap"/> as its basic model.</summary>
    [JsonPropertyName("homeMap")]
    public GameMapDefinition? RawHomeMap
    {
        get => this.HomeMap as GameMapDefinition;
        set => this.HomeMap = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.GameMapDefinition? HomeMap
    {
        get => base.HomeMap;
        set => base.HomeMap = value;
    }

    /// <summary>Gets or sets <see cref="NextGenerationClass"/> as its basic model.</summary>
    [JsonPropertyName("nextGenerationClass")]
    public CharacterClass? RawNextGenerationClass
    {
        // The next generation class must be this same persistence type; any other CharacterClass
        // subtype reads as null here.
        get => this.NextGenerationClass as CharacterClass;
        set => this.NextGenerationClass = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.CharacterClass? NextGenerationClass
    {
        get => base.NextGenerationClass;
        set => base.NextGenerationClass = value;
    }

    /// <summary>Gets the serialized items of <see cref="AttributeCombinations"/>.</summary>
    [JsonPropertyName("attributeCombinations")]
    public ICollection<AttributeRelationship> RawAttributeCombinations { get; } = new List<AttributeRelationship>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.AttributeSystem.AttributeRelationship> AttributeCombinations
    {
        // The adapter is built once and cached in the base property; it reads and writes
        // RawAttributeCombinations, the list JSON writes under "attributeCombinations".
        get => base.AttributeCombinations ?? (base.AttributeCombinations = new CollectionAdapter<global::RENVOLOR.AttributeSystem.AttributeRelationship, AttributeRelationship>(this.RawAttributeCombinations));
        protected set
        {
            // Clear goes through the adapter, which the getter creates if needed, so
            // RawAttributeCombinations is emptied before the new items are added.
            this.AttributeCombinations.Clear();
            foreach (var item in value)
            {
                this.AttributeCombinations.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="BaseAttributeValues"/>.</summary>
    [JsonPropertyName("baseAttributeValues")]
    public ICollection<ConstValueAttribute> RawBaseAttributeValues { get; } = new List<ConstValueAttribute>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.AttributeSystem.ConstValueAttribute> BaseAttributeValues
    {
        // Base attribute values are stored in RawBaseAttributeValues, and this adapter exposes
        // them as the base type.
        get => base.BaseAttributeValues ?? (base.BaseAttributeValues = new CollectionAdapter<global::RENVOLOR.AttributeSystem.ConstValueAttribute, ConstValueAttribute>(this.RawBaseAttributeValues));
        protected set
        {
            // Replacement is done by clearing and re-adding, so RawBaseAttributeValues stays the
            // same serialized list.
            this.BaseAttributeValues.Clear();
            foreach (var item in value)
            {
                this.BaseAttributeValues.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="StatAttributes"/>.</summary>
    [JsonPropertyName("statAttributes")]
    public ICollection<StatAttributeDefinition> RawStatAttributes { get; } = new List<StatAttributeDefinition>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.StatAttributeDefinition> StatAttributes
    {
        // Uses the same lazy adapter, over RawStatAttributes.
        get => base.StatAttributes ?? (base.StatAttributes = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.StatAttributeDefinition, StatAttributeDefinition>(this.RawStatAttributes));
        protected set
        {
            this.StatAttributes.Clear();
            foreach (var item in value)
            {
                this.StatAttributes.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.CharacterClass Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new CharacterClass();
        // The clone takes the base values and the identifier from this class, so it compares equal
        // to it.
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.CharacterClass other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // Id is copied after the base values, so the clone ends up with the source's identifier.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Two objects are equal when both carry the same Id, whatever their classes.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // The hash is derived from Id alone, so keep Id fixed while the class is a key in a
        // dictionary or a member of a set.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public CharacterClass Convert()
    {
        // The object is already the persistence type, so conversion returns this instance
        // unchanged.
        return this;
    }
}
