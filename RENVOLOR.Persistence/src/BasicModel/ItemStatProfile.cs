/*
 * Maps the data-model item stat profile to JSON with a Guid Id and two lists.
 * RawRequirementFormulas holds basic-model ItemRequirementFormula entries, and RawStatTerms holds
 * basic-model ItemStatTerms entries. RequirementFormulas and StatTerms are JsonIgnore overrides
 * that each lazily wrap their Raw list in a separate CollectionAdapter, so the two lists are
 * handled independently. Cloning copies through AssignValuesOf, and equality and hashing use Id.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.Items.ItemStatProfile"/> which is serialized as JSON with resolved references.
/// </summary>
public class ItemStatProfile : global::RENVOLOR.DataModel.Configuration.Items.ItemStatProfile, IIdentifiable, IConvertibleTo<ItemStatProfile>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets the serialized items of <see cref="RequirementFormulas"/>.</summary>
    [JsonPropertyName("requirementFormulas")]
    public ICollection<ItemRequirementFormula> RawRequirementFormulas { get; } = new List<ItemRequirementFormula>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.ItemRequirementFormula> RequirementFormulas
    {
        // The first read builds the adapter over RawRequirementFormulas and stores it in the base
        // property; later reads return the stored adapter.
        get => base.RequirementFormulas ?? (base.RequirementFormulas = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.ItemRequirementFormula, ItemRequirementFormula>(this.RawRequirementFormulas));
        protected set
        {
            // Refills the existing adapter from value instead of replacing it, keeping the adapter
            // built over RawRequirementFormulas.
            this.RequirementFormulas.Clear();
            foreach (var item in value)
            {
                this.RequirementFormulas.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="StatTerms"/>.</summary>
    [JsonPropertyName("statTerms")]
    public ICollection<ItemStatTerms> RawStatTerms { get; } = new List<ItemStatTerms>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.ItemStatTerms> StatTerms
    {
        // Same lazy pattern as RequirementFormulas, with a separate adapter over RawStatTerms.
        get => base.StatTerms ?? (base.StatTerms = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.ItemStatTerms, ItemStatTerms>(this.RawStatTerms));
        protected set
        {
            this.StatTerms.Clear();
            foreach (var item in value)
            {
                this.StatTerms.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemStatProfile Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemStatProfile();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.Items.ItemStatProfile other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // A stat profile and any other IIdentifiable sharing its Guid are equal, even if their
        // formulas and terms differ.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Consistent with Equals because both use only Id.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public ItemStatProfile Convert()
    {
        return this;
    }
}
