/*
 * Persists a game client definition as JSON, adding an Id to the data-model type. Clone fills a
 * new persistence instance through AssignValuesOf, which copies the Id that Equals and GetHashCode
 * both use.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.GameClientDefinition"/> which is serialized as JSON with resolved references.
/// </summary>
public class GameClientDefinition : global::RENVOLOR.DataModel.Configuration.GameClientDefinition, IIdentifiable, IConvertibleTo<GameClientDefinition>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.GameClientDefinition Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new GameClientDefinition();
        // The copied values include the Id, so the clone compares equal to this instance.
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.GameClientDefinition other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // The Id comes from other via GetId, after the base copy.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Equality for any IIdentifiable is decided by Id alone. Otherwise base equality applies.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Hashing the Id keeps this consistent with Equals.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public GameClientDefinition Convert()
    {
        // The instance is already the persistence model, so IConvertibleTo is satisfied without a
        // copy.
        return this;
    }
}
