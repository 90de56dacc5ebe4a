/*
 * Adds a Guid identity to the data-model level price for JSON storage. It has no reference or
 * collection properties of its own, so only Clone, AssignValuesOf and the Id-based equality are
 * overridden.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.Items.ItemLevelPrice"/> which is serialized as JSON with resolved references.
/// </summary>
public class ItemLevelPrice : global::RENVOLOR.DataModel.Configuration.Items.ItemLevelPrice, IIdentifiable, IConvertibleTo<ItemLevelPrice>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemLevelPrice Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemLevelPrice();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.Items.ItemLevelPrice other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // The base copy runs first, then Id is set from GetId on the source, so the copy carries
        // that identity.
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
        // Hashing uses only Id, matching Equals; changing Id while the object sits in a hash set
        // or is a dictionary key makes it unreachable there.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public ItemLevelPrice Convert()
    {
        return this;
    }
}
