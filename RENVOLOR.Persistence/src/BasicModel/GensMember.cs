/*
 * Gives the data-model Gens member a JSON-storable form. Cloning copies values, then the Id.
 * Equality and hashing use the Id, which is inherited from the base entity rather than declared
 * here.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Entities.GensMember"/> which is serialized as JSON with resolved references.
/// </summary>
public class GensMember : global::RENVOLOR.DataModel.Entities.GensMember, IIdentifiable, IConvertibleTo<GensMember>
{
    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Entities.GensMember Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new GensMember();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Entities.GensMember other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // The base copy runs before the Id is set, so the final Id comes from other.GetId().
        base.AssignValuesOf(other, gameConfiguration);
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Only the Id is compared with any IIdentifiable, so instances of different classes can be
        // equal.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // The hash uses only the Id, matching Equals.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public GensMember Convert()
    {
        return this;
    }
}
