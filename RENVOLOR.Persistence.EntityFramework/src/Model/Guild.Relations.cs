namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// The alliance and the hostile guild of a guild, both references to other guilds.
/// </summary>
internal partial class Guild
{
    /// <summary>Gets or sets the key of <see cref="AllianceGuild"/>.</summary>
    public Guid? AllianceGuildId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="AllianceGuild"/>.</summary>
    [ForeignKey(nameof(AllianceGuildId))]
    public Guild? RawAllianceGuild
    {
        get => base.AllianceGuild as Guild;
        set => base.AllianceGuild = value;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.Interfaces.Guild? AllianceGuild
    {
        get => base.AllianceGuild;
        set
        {
            base.AllianceGuild = value;
            this.AllianceGuildId = this.RawAllianceGuild?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="Hostility"/>.</summary>
    public Guid? HostilityId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Hostility"/>.</summary>
    [ForeignKey(nameof(HostilityId))]
    public Guild? RawHostility
    {
        get => base.Hostility as Guild;
        set => base.Hostility = value;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.Interfaces.Guild? Hostility
    {
        get => base.Hostility;
        set
        {
            base.Hostility = value;
            this.HostilityId = this.RawHostility?.Id;
        }
    }
}
