/*
 * Persists a drop item group as JSON. The monster reference is serialized through RawMonster, and
 * the possible items are held in the RawPossibleItems list. The data-model Monster and
 * PossibleItems properties are JsonIgnore views over the same data: Monster shares the base value,
 * and PossibleItems is an adapter over the raw list. Clone and AssignValuesOf copy values and the
 * Id, which defines equality and hashing.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.DropItemGroup"/> which is serialized as JSON with resolved references.
/// </summary>
public class DropItemGroup : global::RENVOLOR.DataModel.Configuration.DropItemGroup, IIdentifiable, IConvertibleTo<DropItemGroup>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="Monster"/> as its basic model.</summary>
    [JsonPropertyName("monster")]
    public MonsterDefinition? RawMonster
    {
        // The cast yields null when the monster is not the persistence MonsterDefinition, so such
        // a reference is not written to JSON.
        get => this.Monster as MonsterDefinition;
        // Null is stored as given. The operator only affects compiler warnings.
        set => this.Monster = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.MonsterDefinition? Monster
    {
        get => base.Monster;
        set => base.Monster = value;
    }

    /// <summary>Gets the serialized items of <see cref="PossibleItems"/>.</summary>
    [JsonPropertyName("possibleItems")]
    public ICollection<ItemDefinition> RawPossibleItems { get; } = new List<ItemDefinition>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition> PossibleItems
    {
        // The first read creates the adapter over RawPossibleItems and stores it in the base
        // property. Later reads reuse it, so every item added through the data-model collection
        // reaches the serialized list.
        get => base.PossibleItems ?? (base.PossibleItems = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition, ItemDefinition>(this.RawPossibleItems));
        protected set
        {
            // Clearing and adding through the getter keeps RawPossibleItems as the one list that
            // is serialized, now holding the new items.
            this.PossibleItems.Clear();
            foreach (var item in value)
            {
                this.PossibleItems.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.DropItemGroup Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new DropItemGroup();
        // The clone is a persistence DropItemGroup filled through AssignValuesOf, including the
        // Id.
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.DropItemGroup other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // After the base copy, the Id is set from other's GetId.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Two IIdentifiable objects of any types are equal when their Ids match. Otherwise base
        // equality is used.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // The hash comes from the Id, consistent with Equals.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public DropItemGroup Convert()
    {
        return this;
    }
}
