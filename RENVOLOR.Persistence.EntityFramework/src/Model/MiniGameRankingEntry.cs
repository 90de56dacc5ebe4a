namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Statistics.MiniGameRankingEntry"/> in the "data" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(MiniGameRankingEntry), Schema = "data")]
internal partial class MiniGameRankingEntry : RENVOLOR.DataModel.Statistics.MiniGameRankingEntry, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="Character"/>.</summary>
    public Guid? CharacterId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Character"/>.</summary>
    [ForeignKey(nameof(CharacterId))]
    public Character? RawCharacter
    {
        get => base.Character as Character;
        set => base.Character = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Entities.Character? Character
    {
        get => base.Character;
        set
        {
            base.Character = value;
            this.CharacterId = this.RawCharacter?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="MiniGame"/>.</summary>
    public Guid? MiniGameId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="MiniGame"/>.</summary>
    [ForeignKey(nameof(MiniGameId))]
    public MiniGameDefinition? RawMiniGame
    {
        get => base.MiniGame as MiniGameDefinition;
        set => base.MiniGame = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.MiniGameDefinition? MiniGame
    {
        get => base.MiniGame;
        set
        {
            base.MiniGame = value;
            this.MiniGameId = this.RawMiniGame?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
