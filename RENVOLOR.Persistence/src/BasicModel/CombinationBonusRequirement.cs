/*
 * Persists a combination bonus requirement as JSON, with its item option type serialized as the
 * persistence ItemOptionType through RawOptionType. Both properties share the base value, and the
 * data-model property is hidden from JSON. Clone and AssignValuesOf carry the Id across, and
 * Equals and GetHashCode are keyed on it.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.Items.CombinationBonusRequirement"/> which is serialized as JSON with resolved references.
/// </summary>
public class CombinationBonusRequirement : global::RENVOLOR.DataModel.Configuration.Items.CombinationBonusRequirement, IIdentifiable, IConvertibleTo<CombinationBonusRequirement>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="OptionType"/> as its basic model.</summary>
    [JsonPropertyName("optionType")]
    public ItemOptionType? RawOptionType
    {
        // The cast yields null for an option type that is not the persistence model, so nothing is
        // written for it.
        get => this.OptionType as ItemOptionType;
        // This stores whatever it is given, null included, into the data-model OptionType.
        set => this.OptionType = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemOptionType? OptionType
    {
        get => base.OptionType;
        set => base.OptionType = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.Items.CombinationBonusRequirement Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new CombinationBonusRequirement();
        // The clone is filled from this instance, including the Id, so the two compare equal.
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.Items.CombinationBonusRequirement other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // Base values are copied first, then the Id is read from other with GetId.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Identity for any IIdentifiable is its Id, regardless of concrete type. For other
        // objects, base equality is used.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // The hash is taken from the Id to match Equals.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public CombinationBonusRequirement Convert()
    {
        return this;
    }
}
