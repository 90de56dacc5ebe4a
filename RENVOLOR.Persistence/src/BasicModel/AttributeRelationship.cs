namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.AttributeSystem.AttributeRelationship"/> which is serialized as JSON with resolved references.
/// </summary>
public class AttributeRelationship : global::RENVOLOR.AttributeSystem.AttributeRelationship, IIdentifiable, IConvertibleTo<AttributeRelationship>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AttributeRelationship"/> class.
    /// </summary>
    public AttributeRelationship()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AttributeRelationship"/> class.
    /// </summary>
    /// <param name="targetAttribute">The target attribute.</param>
    /// <param name="inputOperand">The input operand.</param>
    /// <param name="inputAttribute">The input attribute.</param>
    /// <param name="aggregateType">The aggregate type.</param>
    public AttributeRelationship(global::RENVOLOR.AttributeSystem.AttributeDefinition? targetAttribute, float inputOperand, global::RENVOLOR.AttributeSystem.AttributeDefinition? inputAttribute, global::RENVOLOR.AttributeSystem.AggregateType aggregateType)
        : base(targetAttribute!, inputOperand, inputAttribute!, aggregateType: aggregateType)
    {
    }

    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="TargetAttribute"/> as its basic model.</summary>
    [JsonPropertyName("targetAttribute")]
    public AttributeDefinition? RawTargetAttribute
    {
        get => this.TargetAttribute as AttributeDefinition;
        set => this.TargetAttribute = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.AttributeSystem.AttributeDefinition? TargetAttribute
    {
        get => base.TargetAttribute;
        set => base.TargetAttribute = value;
    }

    /// <summary>Gets or sets <see cref="InputAttribute"/> as its basic model.</summary>
    [JsonPropertyName("inputAttribute")]
    public AttributeDefinition? RawInputAttribute
    {
        get => this.InputAttribute as AttributeDefinition;
        set => this.InputAttribute = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.AttributeSystem.AttributeDefinition? InputAttribute
    {
        get => base.InputAttribute;
        set => base.InputAttribute = value;
    }

    /// <summary>Gets or sets <see cref="OperandAttribute"/> as its basic model.</summary>
    [JsonPropertyName("operandAttribute")]
    public AttributeDefinition? RawOperandAttribute
    {
        get => this.OperandAttribute as AttributeDefinition;
        set => this.OperandAttribute = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.AttributeSystem.AttributeDefinition? OperandAttribute
    {
        get => base.OperandAttribute;
        set => base.OperandAttribute = value;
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
    public AttributeRelationship Convert()
    {
        return this;
    }
}
