namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.AttributeSystem.AttributeDefinition"/> which is serialized as JSON with resolved references.
/// </summary>
public class AttributeDefinition : global::RENVOLOR.AttributeSystem.AttributeDefinition, IIdentifiable, IConvertibleTo<AttributeDefinition>
{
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
    public AttributeDefinition Convert()
    {
        return this;
    }
}
