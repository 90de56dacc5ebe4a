using RENVOLOR.DataModel.Composition;

namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted Guild.
/// </summary>
public partial class Guild : RENVOLOR.Interfaces.Guild
{
    /// <summary>Gets or sets the Id.</summary>
    public virtual Guid Id { get; set; }

    /// <summary>Gets or sets the Members.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Entities.GuildMember> Members { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual Guild Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new Guild();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(Guild other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Name = other.Name;
        this.Logo = other.Logo;
        this.Score = other.Score;
        this.Notice = other.Notice;
        this.Hostility = other.Hostility;
        this.AllianceGuild = other.AllianceGuild;
        this.Id = other.Id;
        if (this.Members is not null && other.Members is not null)
        {
            this.Members.Clear();
            foreach (var item in other.Members)
            {
                this.Members.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
