namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted CastleSiegeNpcState.
/// </summary>
public partial class CastleSiegeNpcState
{
    /// <summary>Gets or sets the CurrentHp.</summary>
    public virtual int CurrentHp { get; set; }

    /// <summary>Gets or sets the DefenseLevel.</summary>
    public virtual byte DefenseLevel { get; set; }

    /// <summary>Gets or sets the Id.</summary>
    public virtual Guid Id { get; set; }

    /// <summary>Gets or sets the InstanceId.</summary>
    public virtual byte InstanceId { get; set; }

    /// <summary>Gets or sets the LifeLevel.</summary>
    public virtual byte LifeLevel { get; set; }

    /// <summary>Gets or sets the MonsterNumber.</summary>
    public virtual short MonsterNumber { get; set; }

    /// <summary>Gets or sets the RegenLevel.</summary>
    public virtual byte RegenLevel { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual CastleSiegeNpcState Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new CastleSiegeNpcState();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(CastleSiegeNpcState other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.CurrentHp = other.CurrentHp;
        this.DefenseLevel = other.DefenseLevel;
        this.Id = other.Id;
        this.InstanceId = other.InstanceId;
        this.LifeLevel = other.LifeLevel;
        this.MonsterNumber = other.MonsterNumber;
        this.RegenLevel = other.RegenLevel;
    }
}
