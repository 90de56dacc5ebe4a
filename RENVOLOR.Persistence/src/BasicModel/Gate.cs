/*
 * Adds a Guid Id to the data-model gate for JSON storage. The class holds no references of its
 * own, so it provides only cloning into this type, Id-based equality and an identity Convert.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.Gate"/> which is serialized as JSON with resolved references.
/// </summary>
public class Gate : global::RENVOLOR.DataModel.Configuration.Gate, IIdentifiable, IConvertibleTo<Gate>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.Gate Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // The new object is this persistence type, so its Id property is kept on the copy.
        var clone = new Gate();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.Gate other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // Runs after the base copy, so the Id set here is the one that remains.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Equality with an IIdentifiable rests on the Id alone. Two gates that both hold
        // Guid.Empty compare equal.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public Gate Convert()
    {
        return this;
    }
}
