/*
 * Wraps the plug-in configuration in a type that can be written as JSON and adds a Guid identity.
 * It has no references or collections of its own. Cloning copies the base values and then the id,
 * equality and hashing use only the id, and Convert returns the same object.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.PlugIns.PlugInConfiguration"/> which is serialized as JSON with resolved references.
/// </summary>
public class PlugInConfiguration : global::RENVOLOR.PlugIns.PlugInConfiguration, IIdentifiable, IConvertibleTo<PlugInConfiguration>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <inheritdoc />
    public override global::RENVOLOR.PlugIns.PlugInConfiguration Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new PlugInConfiguration();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.PlugIns.PlugInConfiguration other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // The id is set after the base copy, so the target takes on the source's identity and
        // Equals treats them as one configuration.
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
        // The hash is derived only from Id, which keeps it consistent with Equals as long as Id
        // does not change.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public PlugInConfiguration Convert()
    {
        return this;
    }
}
