/*
 * Persistence-side item storage that keeps its items in a plain list serialized under "items" and
 * exposes them to the data model through the ignored Items property. Items wraps that list in a
 * CollectionAdapter the first time it is read. Clone builds a new instance of this type and fills
 * it through AssignValuesOf, which copies through the base class and then sets the identifier.
 * Equality and hashing look only at Id.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Entities.ItemStorage"/> which is serialized as JSON with resolved references.
/// </summary>
public class ItemStorage : global::RENVOLOR.DataModel.Entities.ItemStorage, IIdentifiable, IConvertibleTo<ItemStorage>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets the serialized items of <see cref="Items"/>.</summary>
    [JsonPropertyName("items")]
    public ICollection<Item> RawItems { get; } = new List<Item>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Entities.Item> Items
    {
        // The adapter is built once over RawItems and cached in base.Items, so every later read
        // returns the same wrapper.
        get => base.Items ?? (base.Items = new CollectionAdapter<global::RENVOLOR.DataModel.Entities.Item, Item>(this.RawItems));
        protected set
        {
            // Clearing goes through the getter, so the adapter exists before the copy starts. A
            // null value makes the foreach throw after the content has already been cleared.
            this.Items.Clear();
            foreach (var item in value)
            {
                this.Items.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Entities.ItemStorage Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemStorage();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Entities.ItemStorage other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // This runs after the base copy, so the clone ends up with the identifier taken from
        // other.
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
    public ItemStorage Convert()
    {
        return this;
    }
}
