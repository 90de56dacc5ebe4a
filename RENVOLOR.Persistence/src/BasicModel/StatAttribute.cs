namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.AttributeSystem.StatAttribute"/> which is serialized as JSON with resolved references.
/// </summary>
public class StatAttribute : global::RENVOLOR.AttributeSystem.StatAttribute, IIdentifiable, IConvertibleTo<StatAttribute>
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

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.AttributeSystem.AttributeDefinition Definition
    {
        get => base.Definition;
        protected set => base.Definition = value;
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
    public StatAttribute Convert()
    {
        return this;
    }
}
