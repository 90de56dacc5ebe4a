/*
 * Persists the data-model Crywolf data as JSON, with no extra references to adapt. Clone fills a
 * new persistence instance through AssignValuesOf, which copies the Id that Equals and GetHashCode
 * compare.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Entities.CrywolfData"/> which is serialized as JSON with resolved references.
/// </summary>
public class CrywolfData : global::RENVOLOR.DataModel.Entities.CrywolfData, IIdentifiable, IConvertibleTo<CrywolfData>
{
    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Entities.CrywolfData Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new CrywolfData();
        // Because the Id is copied too, the clone equals the source under Equals.
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Entities.CrywolfData other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // The Id is taken from other via GetId, after the base values are assigned.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Equality follows the Id for any IIdentifiable. Otherwise base equality is used.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Hashing by Id keeps this in line with Equals.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public CrywolfData Convert()
    {
        return this;
    }
}
