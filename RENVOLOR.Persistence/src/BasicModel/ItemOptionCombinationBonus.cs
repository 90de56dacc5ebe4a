/*
 * Stores a data-model combination bonus as JSON with a Guid identity. The bonus power-up is
 * exposed through RawBonus and the requirement list through RawRequirements, while the Bonus and
 * Requirements overrides are hidden from the serializer. Requirements is an adapter built over
 * RawRequirements on first access.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.Items.ItemOptionCombinationBonus"/> which is serialized as JSON with resolved references.
/// </summary>
public class ItemOptionCombinationBonus : global::RENVOLOR.DataModel.Configuration.Items.ItemOptionCombinationBonus, IIdentifiable, IConvertibleTo<ItemOptionCombinationBonus>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="Bonus"/> as its basic model.</summary>
    [JsonPropertyName("bonus")]
    public PowerUpDefinition? RawBonus
    {
        // An as cast, so a Bonus that is some other PowerUpDefinition subtype is reported here as
        // null.
        get => this.Bonus as PowerUpDefinition;
        set => this.Bonus = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Attributes.PowerUpDefinition? Bonus
    {
        get => base.Bonus;
        set => base.Bonus = value;
    }

    /// <summary>Gets the serialized items of <see cref="Requirements"/>.</summary>
    [JsonPropertyName("requirements")]
    public ICollection<CombinationBonusRequirement> RawRequirements { get; } = new List<CombinationBonusRequirement>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.CombinationBonusRequirement> Requirements
    {
        // If the base property is null, the adapter is built over RawRequirements and stored
        // there, so it is created at most once per instance as long as nothing resets it.
        get => base.Requirements ?? (base.Requirements = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.CombinationBonusRequirement, CombinationBonusRequirement>(this.RawRequirements));
        protected set
        {
            // Entries are copied one by one into the existing adapter, so callers keep referring
            // to the same collection object after assignment.
            this.Requirements.Clear();
            foreach (var item in value)
            {
                this.Requirements.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemOptionCombinationBonus Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemOptionCombinationBonus();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.Items.ItemOptionCombinationBonus other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // Id is copied after the base values, so the clone takes the identifier GetId gives for
        // the source.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public ItemOptionCombinationBonus Convert()
    {
        return this;
    }
}
