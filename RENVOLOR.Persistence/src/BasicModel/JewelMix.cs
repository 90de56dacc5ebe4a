namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.JewelMix"/> which is serialized as JSON with resolved references.
/// </summary>
public class JewelMix : global::RENVOLOR.DataModel.Configuration.JewelMix, IIdentifiable, IConvertibleTo<JewelMix>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="MixedJewel"/> as its basic model.</summary>
    [JsonPropertyName("mixedJewel")]
    public ItemDefinition? RawMixedJewel
    {
        get => this.MixedJewel as ItemDefinition;
        set => this.MixedJewel = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition? MixedJewel
    {
        get => base.MixedJewel;
        set => base.MixedJewel = value;
    }

    /// <summary>Gets or sets <see cref="SingleJewel"/> as its basic model.</summary>
    [JsonPropertyName("singleJewel")]
    public ItemDefinition? RawSingleJewel
    {
        get => this.SingleJewel as ItemDefinition;
        set => this.SingleJewel = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition? SingleJewel
    {
        get => base.SingleJewel;
        set => base.SingleJewel = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.JewelMix Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new JewelMix();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.JewelMix other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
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
    public JewelMix Convert()
    {
        return this;
    }
}
