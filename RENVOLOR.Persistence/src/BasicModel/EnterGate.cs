namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.EnterGate"/> which is serialized as JSON with resolved references.
/// </summary>
public class EnterGate : global::RENVOLOR.DataModel.Configuration.EnterGate, IIdentifiable, IConvertibleTo<EnterGate>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="TargetGate"/> as its basic model.</summary>
    [JsonPropertyName("targetGate")]
    public ExitGate? RawTargetGate
    {
        get => this.TargetGate as ExitGate;
        set => this.TargetGate = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.ExitGate? TargetGate
    {
        get => base.TargetGate;
        set => base.TargetGate = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.EnterGate Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new EnterGate();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.EnterGate other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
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
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public EnterGate Convert()
    {
        return this;
    }
}
