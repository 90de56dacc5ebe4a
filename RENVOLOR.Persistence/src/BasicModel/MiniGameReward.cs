namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.MiniGameReward"/> which is serialized as JSON with resolved references.
/// </summary>
public class MiniGameReward : global::RENVOLOR.DataModel.Configuration.MiniGameReward, IIdentifiable, IConvertibleTo<MiniGameReward>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="ItemReward"/> as its basic model.</summary>
    [JsonPropertyName("itemReward")]
    public DropItemGroup? RawItemReward
    {
        get => this.ItemReward as DropItemGroup;
        set => this.ItemReward = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.DropItemGroup? ItemReward
    {
        get => base.ItemReward;
        set => base.ItemReward = value;
    }

    /// <summary>Gets or sets <see cref="RequiredKill"/> as its basic model.</summary>
    [JsonPropertyName("requiredKill")]
    public MonsterDefinition? RawRequiredKill
    {
        get => this.RequiredKill as MonsterDefinition;
        set => this.RequiredKill = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.MonsterDefinition? RequiredKill
    {
        get => base.RequiredKill;
        set => base.RequiredKill = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.MiniGameReward Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new MiniGameReward();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.MiniGameReward other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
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
    public MiniGameReward Convert()
    {
        return this;
    }
}
