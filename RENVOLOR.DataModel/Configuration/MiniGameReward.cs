namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted MiniGameReward.
/// </summary>
public partial class MiniGameReward
{
    /// <summary>Gets or sets the ItemReward.</summary>
    public virtual RENVOLOR.DataModel.Configuration.DropItemGroup? ItemReward { get; set; }

    /// <summary>Gets or sets the Rank.</summary>
    public virtual int? Rank { get; set; }

    /// <summary>Gets or sets the RequiredKill.</summary>
    public virtual RENVOLOR.DataModel.Configuration.MonsterDefinition? RequiredKill { get; set; }

    /// <summary>Gets or sets the RequiredSuccess.</summary>
    public virtual RENVOLOR.DataModel.Configuration.MiniGameSuccessFlags RequiredSuccess { get; set; }

    /// <summary>Gets or sets the RewardAmount.</summary>
    public virtual int RewardAmount { get; set; }

    /// <summary>Gets or sets the RewardType.</summary>
    public virtual RENVOLOR.DataModel.Configuration.MiniGameRewardType RewardType { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual MiniGameReward Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new MiniGameReward();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(MiniGameReward other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.ItemReward = other.ItemReward;
        this.Rank = other.Rank;
        this.RequiredKill = other.RequiredKill;
        this.RequiredSuccess = other.RequiredSuccess;
        this.RewardAmount = other.RewardAmount;
        this.RewardType = other.RewardType;
    }
}
