namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.AttributeSystem.ConstValueAttribute"/> which is serialized as JSON with resolved references.
/// </summary>
public class ConstValueAttribute : global::RENVOLOR.AttributeSystem.ConstValueAttribute, IIdentifiable, IConvertibleTo<ConstValueAttribute>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="Definition"/> as its basic model.</summary>
    [JsonPropertyName("definition")]
    public AttributeDefinition? RawDefinition
    {
        get => this.Definition as AttributeDefinition;
        set => this.Definition = value!;
    }

    /// <summary>Gets or sets the value, as it is serialized.</summary>
    public float RawValue
    {
        get => this.Value;
        set => this.Value = value;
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
    public ConstValueAttribute Convert()
    {
        return this;
    }
}
