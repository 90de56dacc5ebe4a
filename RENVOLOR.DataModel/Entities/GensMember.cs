namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted GensMember.
/// </summary>
public partial class GensMember
{
    /// <summary>Gets or sets the CharacterId.</summary>
    public virtual Guid CharacterId { get; set; }

    /// <summary>Gets or sets the Contribution.</summary>
    public virtual int Contribution { get; set; }

    /// <summary>Gets or sets the Gens.</summary>
    public virtual RENVOLOR.DataModel.Entities.GensType Gens { get; set; }

    /// <summary>Gets or sets the Id.</summary>
    public virtual Guid Id { get; set; }

    /// <summary>Gets or sets the JoinedAt.</summary>
    public virtual DateTime? JoinedAt { get; set; }

    /// <summary>Gets or sets the LeftAt.</summary>
    public virtual DateTime? LeftAt { get; set; }

    /// <summary>Gets or sets the Rank.</summary>
    public virtual byte Rank { get; set; }

    /// <summary>Gets or sets the RankingPosition.</summary>
    public virtual int RankingPosition { get; set; }

    /// <summary>Gets or sets the RewardClaimedAt.</summary>
    public virtual DateTime? RewardClaimedAt { get; set; }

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
