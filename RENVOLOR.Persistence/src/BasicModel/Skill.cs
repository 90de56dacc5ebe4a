/*
 * Lets a skill be serialized as JSON with its references and collections in persistence form. Each
 * single reference has a raw twin that carries the JSON name and reads the inherited value with an
 * as cast. Each collection keeps a plain raw list for the serializer, and the inherited collection
 * is a CollectionAdapter over that list, made on first access and stored in the base property. The
 * inherited members are hidden from the serializer. Clone copies values into a new Skill through
 * AssignValuesOf, which copies Id last. Equality and hashing use Id alone.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.Skill"/> which is serialized as JSON with resolved references.
/// </summary>
public class Skill : global::RENVOLOR.DataModel.Configuration.Skill, IIdentifiable, IConvertibleTo<Skill>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="AreaSkillSettings"/> as its basic model.</summary>
    [JsonPropertyName("areaSkillSettings")]
    public AreaSkillSettings? RawAreaSkillSettings
    {
        // Any settings object that is not the persistence AreaSkillSettings reads as null, so it
        // is not written through this property.
        get => this.AreaSkillSettings as AreaSkillSettings;
        set => this.AreaSkillSettings = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.AreaSkillSettings? AreaSkillSettings
    {
        get => base.AreaSkillSettings;
        set => base.AreaSkillSettings = value;
    }

    /// <summary>Gets or sets <see cref="ElementalModifierTarget"/> as its basic model.</summary>
    [JsonPropertyName("elementalModifierTarget")]
    public AttributeDefinition? RawElementalModifierTarget
    {
        // The cast leaves the elemental modifier target null unless it is the persistence
        // AttributeDefinition.
        get => this.ElementalModifierTarget as AttributeDefinition;
        set => this.ElementalModifierTarget = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.AttributeSystem.AttributeDefinition? ElementalModifierTarget
    {
        get => base.ElementalModifierTarget;
        set => base.ElementalModifierTarget = value;
    }

    /// <summary>Gets or sets <see cref="MagicEffectDef"/> as its basic model.</summary>
    [JsonPropertyName("magicEffectDef")]
    public MagicEffectDefinition? RawMagicEffectDef
    {
        // Reads the magic effect reference as the persistence type and gives null for any other
        // implementation.
        get => this.MagicEffectDef as MagicEffectDefinition;
        set => this.MagicEffectDef = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.MagicEffectDefinition? MagicEffectDef
    {
        get => base.MagicEffectDef;
        set => base.MagicEffectDef = value;
    }

    /// <summary>Gets or sets <see cref="MasterDefinition"/> as its basic model.</summary>
    [JsonPropertyName("masterDefinition")]
    public MasterSkillDefinition? RawMasterDefinition
    {
        // The setter writes through the inherited property, so the master definition from JSON and
        // the base value are the same reference.
        get => this.MasterDefinition as MasterSkillDefinition;
        set => this.MasterDefinition = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.MasterSkillDefinition? MasterDefinition
    {
        get => base.MasterDefinition;
        set => base.MasterDefinition = value;
    }

    /// <summary>Gets the serialized items of <see cref="AttributeRelationships"/>.</summary>
    [JsonPropertyName("attributeRelationships")]
    public ICollection<AttributeRelationship> RawAttributeRelationships { get; } = new List<AttributeRelationship>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.AttributeSystem.AttributeRelationship> AttributeRelationships
    {
        // The first read stores an adapter over RawAttributeRelationships in the base property, so
        // both views share the raw list.
        get => base.AttributeRelationships ?? (base.AttributeRelationships = new CollectionAdapter<global::RENVOLOR.AttributeSystem.AttributeRelationship, AttributeRelationship>(this.RawAttributeRelationships));
        protected set
        {
            // Reading the property here creates the adapter if needed, so the existing raw entries
            // are cleared first.
            this.AttributeRelationships.Clear();
            // Items are added one by one through the adapter, so an empty value leaves no
            // relationships.
            foreach (var item in value)
            {
                this.AttributeRelationships.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="ConsumeRequirements"/>.</summary>
    [JsonPropertyName("consumeRequirements")]
    public ICollection<AttributeRequirement> RawConsumeRequirements { get; } = new List<AttributeRequirement>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.AttributeRequirement> ConsumeRequirements
    {
        // Consume requirements get their own raw list, kept apart from Requirements even though
        // both hold AttributeRequirement items.
        get => base.ConsumeRequirements ?? (base.ConsumeRequirements = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.AttributeRequirement, AttributeRequirement>(this.RawConsumeRequirements));
        protected set
        {
            this.ConsumeRequirements.Clear();
            foreach (var item in value)
            {
                this.ConsumeRequirements.Add(item);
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
        // The qualified classes are kept in RawQualifiedCharacters through an adapter that is made
        // once and then reused.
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
        // Built lazily like the other collections, so Requirements and RawRequirements refer to
        // the same entries.
        get => base.Requirements ?? (base.Requirements = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.AttributeRequirement, AttributeRequirement>(this.RawRequirements));
        protected set
        {
            this.Requirements.Clear();
            foreach (var item in value)
            {
                this.Requirements.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.Skill Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // The copy is a persistence Skill, so its raw properties and adapters work on the new
        // instance.
        var clone = new Skill();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.Skill other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // The base values are copied first, then Id is taken from GetId of the source.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Two objects with the same Id are equal even if their types differ; any other object
        // falls back to the base comparison.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Equal Ids give equal hashes, so Id must not change while the skill is a key or sits in a
        // hash set.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public Skill Convert()
    {
        // Returns the same reference; no conversion or copy takes place.
        return this;
    }
}
