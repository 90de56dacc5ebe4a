namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted CastleSiegePendingReward.
/// </summary>
public partial class CastleSiegePendingReward
{
    /// <summary>Gets or sets the CharacterId.</summary>
    public virtual Guid CharacterId { get; set; }

    /// <summary>Gets or sets the Id.</summary>
    public virtual Guid Id { get; set; }

    /// <summary>Gets or sets the ItemDefinitionId.</summary>
    public virtual Guid ItemDefinitionId { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual CastleSiegePendingReward Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new CastleSiegePendingReward();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(CastleSiegePendingReward other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.CharacterId = other.CharacterId;
        this.Id = other.Id;
        this.ItemDefinitionId = other.ItemDefinitionId;
    }
}
