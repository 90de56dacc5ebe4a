namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Statistics.MiniGameRankingEntry"/> which is serialized as JSON with resolved references.
/// </summary>
public class MiniGameRankingEntry : global::RENVOLOR.DataModel.Statistics.MiniGameRankingEntry, IIdentifiable, IConvertibleTo<MiniGameRankingEntry>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="Character"/> as its basic model.</summary>
    [JsonPropertyName("character")]
    public Character? RawCharacter
    {
        get => this.Character as Character;
        set => this.Character = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Entities.Character? Character
    {
        get => base.Character;
        set => base.Character = value;
    }

    /// <summary>Gets or sets <see cref="MiniGame"/> as its basic model.</summary>
    [JsonPropertyName("miniGame")]
    public MiniGameDefinition? RawMiniGame
    {
        get => this.MiniGame as MiniGameDefinition;
        set => this.MiniGame = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.MiniGameDefinition? MiniGame
    {
        get => base.MiniGame;
        set => base.MiniGame = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Statistics.MiniGameRankingEntry Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new MiniGameRankingEntry();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Statistics.MiniGameRankingEntry other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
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
    public MiniGameRankingEntry Convert()
    {
        return this;
    }
}
