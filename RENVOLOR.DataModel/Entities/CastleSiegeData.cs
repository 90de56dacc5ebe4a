using RENVOLOR.DataModel.Composition;

namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted CastleSiegeData.
/// </summary>
public partial class CastleSiegeData
{
    /// <summary>Gets or sets the Id.</summary>
    public virtual Guid Id { get; set; }

    /// <summary>Gets or sets the IsHuntZoneEnabled.</summary>
    public virtual bool IsHuntZoneEnabled { get; set; }

    /// <summary>Gets or sets the IsOccupied.</summary>
    public virtual bool IsOccupied { get; set; }

    /// <summary>Gets or sets the OwnerGuildId.</summary>
    public virtual Guid? OwnerGuildId { get; set; }

    /// <summary>Gets or sets the TaxChaos.</summary>
    public virtual byte TaxChaos { get; set; }

    /// <summary>Gets or sets the TaxHunt.</summary>
    public virtual int TaxHunt { get; set; }

    /// <summary>Gets or sets the TaxStore.</summary>
    public virtual byte TaxStore { get; set; }

    /// <summary>Gets or sets the TributeMoney.</summary>
    public virtual long TributeMoney { get; set; }

    /// <summary>Gets or sets the Guilds.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Entities.CastleSiegeGuild> Guilds { get; protected set; } = null!;

    /// <summary>Gets or sets the NpcStates.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Entities.CastleSiegeNpcState> NpcStates { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual CastleSiegeData Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new CastleSiegeData();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(CastleSiegeData other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Id = other.Id;
        this.IsHuntZoneEnabled = other.IsHuntZoneEnabled;
        this.IsOccupied = other.IsOccupied;
        this.OwnerGuildId = other.OwnerGuildId;
        this.TaxChaos = other.TaxChaos;
        this.TaxHunt = other.TaxHunt;
        this.TaxStore = other.TaxStore;
        this.TributeMoney = other.TributeMoney;
        if (this.Guilds is not null && other.Guilds is not null)
        {
            this.Guilds.Clear();
            foreach (var item in other.Guilds)
            {
                this.Guilds.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.NpcStates is not null && other.NpcStates is not null)
        {
            this.NpcStates.Clear();
            foreach (var item in other.NpcStates)
            {
                this.NpcStates.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
