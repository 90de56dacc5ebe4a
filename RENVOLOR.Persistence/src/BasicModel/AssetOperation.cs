/*
 * Persistence form of an asset operation whose equality rests on its identifier alone. Clone
 * creates a new instance and hands it to AssignValuesOf. That method runs the base copy first and
 * then takes the identifier GetId returns for the source, so clone and source compare equal.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Entities.AssetOperation"/> which is serialized as JSON with resolved references.
/// </summary>
public class AssetOperation : global::RENVOLOR.DataModel.Entities.AssetOperation, IIdentifiable, IConvertibleTo<AssetOperation>
{
    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Entities.AssetOperation Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new AssetOperation();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Entities.AssetOperation other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Any IIdentifiable with the same Id counts as equal, even an object of another class;
        // only non-identifiable objects fall back to base equality.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public AssetOperation Convert()
    {
        return this;
    }
}
