/*
 * Lets a data model rectangle carry an Id so it can be stored as JSON, and it adds no references
 * or collections of its own. Clone copies values into a new instance through AssignValuesOf, and
 * equality and hashing use Id.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.Rectangle"/> which is serialized as JSON with resolved references.
/// </summary>
public class Rectangle : global::RENVOLOR.DataModel.Configuration.Rectangle, IIdentifiable, IConvertibleTo<Rectangle>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.Rectangle Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // A new persistence Rectangle is created so the copy keeps its Id and its identity-based
        // equality.
        var clone = new Rectangle();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.Rectangle other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // The identifier is copied after the base values, taken from what GetId returns for the
        // source.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Compares by Id with any IIdentifiable, so two rectangles with equal Id are equal
        // whatever their other values; other objects use the base comparison.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public Rectangle Convert()
    {
        return this;
    }
}
