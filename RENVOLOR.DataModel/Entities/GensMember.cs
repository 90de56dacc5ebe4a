namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted GensMember.
/// </summary>
public partial class GensMember
{
    /// <summary>Gets or sets the CharacterId.</summary>
    public Guid CharacterId { get; set; }

    /// <summary>Gets or sets the Contribution.</summary>
    public int Contribution { get; set; }

    /// <summary>Gets or sets the Gens.</summary>
    public RENVOLOR.DataModel.Entities.GensType Gens { get; set; }

    /// <summary>Gets or sets the Id.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the JoinedAt.</summary>
    public DateTime? JoinedAt { get; set; }

    /// <summary>Gets or sets the LeftAt.</summary>
    public DateTime? LeftAt { get; set; }

    /// <summary>Gets or sets the Rank.</summary>
    public byte Rank { get; set; }

    /// <summary>Gets or sets the RankingPosition.</summary>
    public int RankingPosition { get; set; }

    /// <summary>Gets or sets the RewardClaimedAt.</summary>
    public DateTime? RewardClaimedAt { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual GensMember Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new GensMember();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(GensMember other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.CharacterId = other.CharacterId;
        this.Contribution = other.Contribution;
        this.Gens = other.Gens;
        this.Id = other.Id;
        this.JoinedAt = other.JoinedAt;
        this.LeftAt = other.LeftAt;
        this.Rank = other.Rank;
        this.RankingPosition = other.RankingPosition;
        this.RewardClaimedAt = other.RewardClaimedAt;
    }
}
