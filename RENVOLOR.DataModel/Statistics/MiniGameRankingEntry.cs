namespace RENVOLOR.DataModel.Statistics;

/// <summary>
/// The persisted MiniGameRankingEntry.
/// </summary>
public partial class MiniGameRankingEntry
{
    /// <summary>Gets or sets the Character.</summary>
    public virtual RENVOLOR.DataModel.Entities.Character? Character { get; set; }

    /// <summary>Gets or sets the GameInstanceId.</summary>
    public virtual Guid GameInstanceId { get; set; }

    /// <summary>Gets or sets the MiniGame.</summary>
    public virtual RENVOLOR.DataModel.Configuration.MiniGameDefinition? MiniGame { get; set; }

    /// <summary>Gets or sets the Rank.</summary>
    public virtual int Rank { get; set; }

    /// <summary>Gets or sets the Score.</summary>
    public virtual int Score { get; set; }

    /// <summary>Gets or sets the Timestamp.</summary>
    public virtual DateTime? Timestamp { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual MiniGameRankingEntry Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new MiniGameRankingEntry();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(MiniGameRankingEntry other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Character = other.Character;
        this.GameInstanceId = other.GameInstanceId;
        this.MiniGame = other.MiniGame;
        this.Rank = other.Rank;
        this.Score = other.Score;
        this.Timestamp = other.Timestamp;
    }
}
