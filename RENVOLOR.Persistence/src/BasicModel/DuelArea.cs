namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.DuelArea"/> which is serialized as JSON with resolved references.
/// </summary>
public class DuelArea : global::RENVOLOR.DataModel.Configuration.DuelArea, IIdentifiable, IConvertibleTo<DuelArea>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="FirstPlayerGate"/> as its basic model.</summary>
    [JsonPropertyName("firstPlayerGate")]
    public ExitGate? RawFirstPlayerGate
    {
        get => this.FirstPlayerGate as ExitGate;
        set => this.FirstPlayerGate = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.ExitGate? FirstPlayerGate
    {
        get => base.FirstPlayerGate;
        set => base.FirstPlayerGate = value;
    }

    /// <summary>Gets or sets <see cref="SecondPlayerGate"/> as its basic model.</summary>
    [JsonPropertyName("secondPlayerGate")]
    public ExitGate? RawSecondPlayerGate
    {
        get => this.SecondPlayerGate as ExitGate;
        set => this.SecondPlayerGate = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.ExitGate? SecondPlayerGate
    {
        get => base.SecondPlayerGate;
        set => base.SecondPlayerGate = value;
    }

    /// <summary>Gets or sets <see cref="SpectatorsGate"/> as its basic model.</summary>
    [JsonPropertyName("spectatorsGate")]
    public ExitGate? RawSpectatorsGate
    {
        get => this.SpectatorsGate as ExitGate;
        set => this.SpectatorsGate = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.ExitGate? SpectatorsGate
    {
        get => base.SpectatorsGate;
        set => base.SpectatorsGate = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.DuelArea Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new DuelArea();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.DuelArea other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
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
    public DuelArea Convert()
    {
        return this;
    }
}
