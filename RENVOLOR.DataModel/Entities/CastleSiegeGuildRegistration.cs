namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted CastleSiegeGuildRegistration.
/// </summary>
public partial class CastleSiegeGuildRegistration
{
    /// <summary>Gets or sets the GuildId.</summary>
    public virtual Guid GuildId { get; set; }

    /// <summary>Gets or sets the GuildName.</summary>
    public virtual string GuildName { get; set; } = string.Empty;

    /// <summary>Gets or sets the Id.</summary>
    public virtual Guid Id { get; set; }

    /// <summary>Gets or sets the Marks.</summary>
    public virtual int Marks { get; set; }

    /// <summary>Gets or sets the RegistrationOrder.</summary>
    public virtual int RegistrationOrder { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual CastleSiegeGuildRegistration Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new CastleSiegeGuildRegistration();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(CastleSiegeGuildRegistration other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.GuildId = other.GuildId;
        this.GuildName = other.GuildName;
        this.Id = other.Id;
        this.Marks = other.Marks;
        this.RegistrationOrder = other.RegistrationOrder;
    }
}
