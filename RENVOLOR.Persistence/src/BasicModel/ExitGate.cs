namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.ExitGate"/> which is serialized as JSON with resolved references.
/// </summary>
public class ExitGate : global::RENVOLOR.DataModel.Configuration.ExitGate, IIdentifiable, IConvertibleTo<ExitGate>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="Map"/> as its basic model.</summary>
    [JsonPropertyName("map")]
    public GameMapDefinition? RawMap
    {
        get => this.Map as GameMapDefinition;
        set => this.Map = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.GameMapDefinition? Map
    {
        get => base.Map;
        set => base.Map = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.ExitGate Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ExitGate();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.ExitGate other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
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
    public ExitGate Convert()
    {
        return this;
    }
}
