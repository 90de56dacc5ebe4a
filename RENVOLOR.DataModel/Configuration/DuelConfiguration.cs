using RENVOLOR.DataModel.Composition;

namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted DuelConfiguration.
/// </summary>
public partial class DuelConfiguration
{
    /// <summary>Gets or sets the EntranceFee.</summary>
    public virtual int EntranceFee { get; set; }

    /// <summary>Gets or sets the Exit.</summary>
    public virtual RENVOLOR.DataModel.Configuration.ExitGate? Exit { get; set; }

    /// <summary>Gets or sets the MaximumScore.</summary>
    public virtual int MaximumScore { get; set; }

    /// <summary>Gets or sets the MaximumSpectatorsPerDuelRoom.</summary>
    public virtual int MaximumSpectatorsPerDuelRoom { get; set; }

    /// <summary>Gets or sets the MinimumCharacterLevel.</summary>
    public virtual int MinimumCharacterLevel { get; set; }

    /// <summary>Gets or sets the DuelAreas.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.DuelArea> DuelAreas { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual DuelConfiguration Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new DuelConfiguration();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(DuelConfiguration other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.EntranceFee = other.EntranceFee;
        this.Exit = other.Exit;
        this.MaximumScore = other.MaximumScore;
        this.MaximumSpectatorsPerDuelRoom = other.MaximumSpectatorsPerDuelRoom;
        this.MinimumCharacterLevel = other.MinimumCharacterLevel;
        if (this.DuelAreas is not null && other.DuelAreas is not null)
        {
            this.DuelAreas.Clear();
            foreach (var item in other.DuelAreas)
            {
                this.DuelAreas.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
