/*
 * Persistence-side magic effect definition in which each reference and collection has a typed Raw
 * twin that carries the JSON name, while the data-model property of the same meaning is marked
 * JsonIgnore. Single references read through an as-cast and write through to the base property.
 * Collections keep their items in plain lists that the data-model properties wrap lazily in
 * CollectionAdapter instances. Clone and AssignValuesOf copy through the base class and then take
 * the identifier, and equality and hashing use only Id.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.MagicEffectDefinition"/> which is serialized as JSON with resolved references.
/// </summary>
public class MagicEffectDefinition : global::RENVOLOR.DataModel.Configuration.MagicEffectDefinition, IIdentifiable, IConvertibleTo<MagicEffectDefinition>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="Chance"/> as its basic model.</summary>
    [JsonPropertyName("chance")]
    public PowerUpDefinitionValue? RawChance
    {
        // The as-cast gives null when Chance holds a data-model object that is not this
        // persistence type, so such a value is written to JSON as null.
        get => this.Chance as PowerUpDefinitionValue;
        // The null-forgiving operator lets a null read from JSON flow straight into the base
        // property.
        set => this.Chance = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue? Chance
    {
        // This override only forwards to the base class. Its role is to carry JsonIgnore, so the
        // value is serialized once, through RawChance.
        get => base.Chance;
        set => base.Chance = value;
    }

    /// <summary>Gets or sets <see cref="ChancePvp"/> as its basic model.</summary>
    [JsonPropertyName("chancePvp")]
    public PowerUpDefinitionValue? RawChancePvp
    {
        // Same cast-and-forward scheme as RawChance, kept separate so the PvP value is stored
        // independently.
        get => this.ChancePvp as PowerUpDefinitionValue;
        set => this.ChancePvp = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue? ChancePvp
    {
        get => base.ChancePvp;
        set => base.ChancePvp = value;
    }

    /// <summary>Gets or sets <see cref="Duration"/> as its basic model.</summary>
    [JsonPropertyName("duration")]
    public PowerUpDefinitionValue? RawDuration
    {
        // Same as-cast rule: a duration that is not this persistence type reads as null here.
        get => this.Duration as PowerUpDefinitionValue;
        set => this.Duration = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue? Duration
    {
        get => base.Duration;
        set => base.Duration = value;
    }

    /// <summary>Gets or sets <see cref="DurationPvp"/> as its basic model.</summary>
    [JsonPropertyName("durationPvp")]
    public PowerUpDefinitionValue? RawDurationPvp
    {
        get => this.DurationPvp as PowerUpDefinitionValue;
        set => this.DurationPvp = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Attributes.PowerUpDefinitionValue? DurationPvp
    {
        get => base.DurationPvp;
        set => base.DurationPvp = value;
    }

    /// <summary>Gets the serialized items of <see cref="PowerUpDefinitions"/>.</summary>
    [JsonPropertyName("powerUpDefinitions")]
    public ICollection<PowerUpDefinition> RawPowerUpDefinitions { get; } = new List<PowerUpDefinition>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Attributes.PowerUpDefinition> PowerUpDefinitions
    {
        // Built once over RawPowerUpDefinitions and cached in the base property, so repeated reads
        // share one adapter.
        get => base.PowerUpDefinitions ?? (base.PowerUpDefinitions = new CollectionAdapter<global::RENVOLOR.DataModel.Attributes.PowerUpDefinition, PowerUpDefinition>(this.RawPowerUpDefinitions));
        protected set
        {
            // Clearing through the getter creates the adapter first if needed. A null value throws
            // in the foreach after the clear.
            this.PowerUpDefinitions.Clear();
            foreach (var item in value)
            {
                this.PowerUpDefinitions.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="PowerUpDefinitionsPvp"/>.</summary>
    [JsonPropertyName("powerUpDefinitionsPvp")]
    public ICollection<PowerUpDefinition> RawPowerUpDefinitionsPvp { get; } = new List<PowerUpDefinition>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Attributes.PowerUpDefinition> PowerUpDefinitionsPvp
    {
        // The PvP collection wraps its own list, so it never shares storage with
        // PowerUpDefinitions.
        get => base.PowerUpDefinitionsPvp ?? (base.PowerUpDefinitionsPvp = new CollectionAdapter<global::RENVOLOR.DataModel.Attributes.PowerUpDefinition, PowerUpDefinition>(this.RawPowerUpDefinitionsPvp));
        protected set
        {
            this.PowerUpDefinitionsPvp.Clear();
            foreach (var item in value)
            {
                this.PowerUpDefinitionsPvp.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.MagicEffectDefinition Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // The clone is this persistence type, so its collections are also backed by Raw lists.
        var clone = new MagicEffectDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.MagicEffectDefinition other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // The identifier is copied after the base values so that it is the last value assigned.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Identity comparison: equal whenever another IIdentifiable has the same Id. Anything else
        // uses base equality.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Hash from Id alone, in line with Equals.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public MagicEffectDefinition Convert()
    {
        return this;
    }
}
