namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.AttributeSystem.AttributeDefinition"/> which is serialized as JSON with resolved references.
/// </summary>
public class AttributeDefinition : global::RENVOLOR.AttributeSystem.AttributeDefinition, IIdentifiable, IConvertibleTo<AttributeDefinition>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AttributeDefinition"/> class.
    /// </summary>
    public AttributeDefinition()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AttributeDefinition"/> class.
    /// </summary>
    /// <param name="id">The identifier.</param>
    /// <param name="designation">The designation.</param>
    /// <param name="description">The description.</param>
    public AttributeDefinition(Guid id, string designation, string description)
        : base(id, designation, description)
    {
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
    public AttributeDefinition Convert()
    {
        return this;
    }
}
