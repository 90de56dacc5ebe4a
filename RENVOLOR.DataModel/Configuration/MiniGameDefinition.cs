using RENVOLOR.DataModel.Composition;
using RENVOLOR.Interfaces;

namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted MiniGameDefinition.
/// </summary>
public partial class MiniGameDefinition
{
    /// <summary>Gets or sets the AllowParty.</summary>
    public virtual bool AllowParty { get; set; }

    /// <summary>Gets or sets the ArePlayerKillersAllowedToEnter.</summary>
    public virtual bool ArePlayerKillersAllowedToEnter { get; set; }

    /// <summary>Gets or sets the Description.</summary>
    public virtual LocalizedString Description { get; set; }

    /// <summary>Gets or sets the EnterDuration.</summary>
    public virtual TimeSpan EnterDuration { get; set; }

    /// <summary>Gets or sets the Entrance.</summary>
    public virtual RENVOLOR.DataModel.Configuration.ExitGate? Entrance { get; set; }

    /// <summary>Gets or sets the EntranceFee.</summary>
    public virtual int EntranceFee { get; set; }

    /// <summary>Gets or sets the ExitDuration.</summary>
    public virtual TimeSpan ExitDuration { get; set; }

    /// <summary>Gets or sets the FreeTicketItem.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemDefinition? FreeTicketItem { get; set; }

    /// <summary>Gets or sets the GameDuration.</summary>
    public virtual TimeSpan GameDuration { get; set; }

    /// <summary>Gets or sets the GameLevel.</summary>
    public virtual byte GameLevel { get; set; }

    /// <summary>Gets or sets the IntroducedIn.</summary>
    public virtual RENVOLOR.DataModel.Configuration.GameVersion IntroducedIn { get; set; }

    /// <summary>Gets or sets the IsActive.</summary>
    public virtual bool IsActive { get; set; }

    /// <summary>Gets or sets the MapCreationPolicy.</summary>
    public virtual RENVOLOR.DataModel.Configuration.MiniGameMapCreationPolicy MapCreationPolicy { get; set; }

    /// <summary>Gets or sets the MaximumCharacterLevel.</summary>
    public virtual int MaximumCharacterLevel { get; set; }

    /// <summary>Gets or sets the MaximumPlayerCount.</summary>
    public virtual int MaximumPlayerCount { get; set; }

    /// <summary>Gets or sets the MaximumSpecialCharacterLevel.</summary>
    public virtual int MaximumSpecialCharacterLevel { get; set; }

    /// <summary>Gets or sets the MinimumCharacterLevel.</summary>
    public virtual int MinimumCharacterLevel { get; set; }

    /// <summary>Gets or sets the MinimumPlayerCount.</summary>
    public virtual int MinimumPlayerCount { get; set; }

    /// <summary>Gets or sets the MinimumSpecialCharacterLevel.</summary>
    public virtual int MinimumSpecialCharacterLevel { get; set; }

    /// <summary>Gets or sets the Name.</summary>
    public virtual LocalizedString Name { get; set; }

    /// <summary>Gets or sets the RequiresMasterClass.</summary>
    public virtual bool RequiresMasterClass { get; set; }

    /// <summary>Gets or sets the SaveRankingStatistics.</summary>
    public virtual bool SaveRankingStatistics { get; set; }

    /// <summary>Gets or sets the TicketItem.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemDefinition? TicketItem { get; set; }

    /// <summary>Gets or sets the TicketItemLevel.</summary>
    public virtual int TicketItemLevel { get; set; }

    /// <summary>Gets or sets the Type.</summary>
    public virtual RENVOLOR.DataModel.Configuration.MiniGameType Type { get; set; }

    /// <summary>Gets or sets the ChangeEvents.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.MiniGameChangeEvent> ChangeEvents { get; protected set; } = null!;

    /// <summary>Gets or sets the Rewards.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.MiniGameReward> Rewards { get; protected set; } = null!;

    /// <summary>Gets or sets the SpawnWaves.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.MiniGameSpawnWave> SpawnWaves { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual MiniGameDefinition Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new MiniGameDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(MiniGameDefinition other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.AllowParty = other.AllowParty;
        this.ArePlayerKillersAllowedToEnter = other.ArePlayerKillersAllowedToEnter;
        this.Description = other.Description;
        this.EnterDuration = other.EnterDuration;
        this.Entrance = other.Entrance;
        this.EntranceFee = other.EntranceFee;
        this.ExitDuration = other.ExitDuration;
        this.FreeTicketItem = other.FreeTicketItem;
        this.GameDuration = other.GameDuration;
        this.GameLevel = other.GameLevel;
        this.IntroducedIn = other.IntroducedIn;
        this.IsActive = other.IsActive;
        this.MapCreationPolicy = other.MapCreationPolicy;
        this.MaximumCharacterLevel = other.MaximumCharacterLevel;
        this.MaximumPlayerCount = other.MaximumPlayerCount;
        this.MaximumSpecialCharacterLevel = other.MaximumSpecialCharacterLevel;
        this.MinimumCharacterLevel = other.MinimumCharacterLevel;
        this.MinimumPlayerCount = other.MinimumPlayerCount;
        this.MinimumSpecialCharacterLevel = other.MinimumSpecialCharacterLevel;
        this.Name = other.Name;
        this.RequiresMasterClass = other.RequiresMasterClass;
        this.SaveRankingStatistics = other.SaveRankingStatistics;
        this.TicketItem = other.TicketItem;
        this.TicketItemLevel = other.TicketItemLevel;
        this.Type = other.Type;
        if (this.ChangeEvents is not null && other.ChangeEvents is not null)
        {
            this.ChangeEvents.Clear();
            foreach (var item in other.ChangeEvents)
            {
                this.ChangeEvents.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.Rewards is not null && other.Rewards is not null)
        {
            this.Rewards.Clear();
            foreach (var item in other.Rewards)
            {
                this.Rewards.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.SpawnWaves is not null && other.SpawnWaves is not null)
        {
            this.SpawnWaves.Clear();
            foreach (var item in other.SpawnWaves)
            {
                this.SpawnWaves.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
