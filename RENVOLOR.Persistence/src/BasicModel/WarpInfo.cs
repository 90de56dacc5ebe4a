namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.WarpInfo"/> which is serialized as JSON with resolved references.
/// </summary>
public class WarpInfo : global::RENVOLOR.DataModel.Configuration.WarpInfo, IIdentifiable, IConvertibleTo<WarpInfo>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="Gate"/> as its basic model.</summary>
    [JsonPropertyName("gate")]
    public ExitGate? RawGate
    {
        get => this.Gate as ExitGate;
        set => this.Gate = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.ExitGate? Gate
    {
        get => base.Gate;
        set => base.Gate = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.WarpInfo Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new WarpInfo();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.WarpInfo other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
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
    public WarpInfo Convert()
    {
        return this;
    }
}
