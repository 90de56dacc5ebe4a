namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted CastleSiegeGuild.
/// </summary>
public partial class CastleSiegeGuild
{
    /// <summary>Gets or sets the GuildId.</summary>
    public virtual Guid GuildId { get; set; }

    /// <summary>Gets or sets the GuildName.</summary>
    public virtual string GuildName { get; set; } = string.Empty;

    /// <summary>Gets or sets the Id.</summary>
    public virtual Guid Id { get; set; }

    /// <summary>Gets or sets the IsAllianceMaster.</summary>
    public virtual bool IsAllianceMaster { get; set; }

    /// <summary>Gets or sets the Score.</summary>
    public virtual int Score { get; set; }

    /// <summary>Gets or sets the Side.</summary>
    public virtual RENVOLOR.DataModel.Configuration.CastleSiegeJoinSide Side { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual CastleSiegeGuild Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new CastleSiegeGuild();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(CastleSiegeGuild other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.GuildId = other.GuildId;
        this.GuildName = other.GuildName;
        this.Id = other.Id;
        this.IsAllianceMaster = other.IsAllianceMaster;
        this.Score = other.Score;
        this.Side = other.Side;
    }
}
