namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted GuildMember.
/// </summary>
public partial class GuildMember
{
    /// <summary>Gets or sets the Status.</summary>
    public virtual RENVOLOR.Interfaces.GuildPosition Status { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual GuildMember Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new GuildMember();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(GuildMember other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Status = other.Status;
    }
}
