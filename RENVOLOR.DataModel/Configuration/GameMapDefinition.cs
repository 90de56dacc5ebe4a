using RENVOLOR.DataModel.Composition;
using RENVOLOR.Interfaces;

namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted GameMapDefinition.
/// </summary>
public partial class GameMapDefinition
{
    /// <summary>Gets or sets the BattleZone.</summary>
    public virtual RENVOLOR.DataModel.Configuration.BattleZoneDefinition? BattleZone { get; set; }

    /// <summary>Gets or sets the Discriminator.</summary>
    public virtual int Discriminator { get; set; }

    /// <summary>Gets or sets the ExpMultiplier.</summary>
    public virtual double ExpMultiplier { get; set; }

    /// <summary>Gets or sets the IntroducedIn.</summary>
    public virtual RENVOLOR.DataModel.Configuration.GameVersion IntroducedIn { get; set; }

    /// <summary>Gets or sets the IsActive.</summary>
    public virtual bool IsActive { get; set; }

    /// <summary>Gets or sets the Name.</summary>
    public virtual LocalizedString Name { get; set; }

    /// <summary>Gets or sets the Number.</summary>
    public virtual short Number { get; set; }

    /// <summary>Gets or sets the SafezoneMap.</summary>
    public virtual RENVOLOR.DataModel.Configuration.GameMapDefinition? SafezoneMap { get; set; }

    /// <summary>Gets or sets the TerrainData.</summary>
    public virtual byte[]? TerrainData { get; set; }

    /// <summary>Gets or sets the CharacterPowerUpDefinitions.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Attributes.PowerUpDefinition> CharacterPowerUpDefinitions { get; protected set; } = null!;

    /// <summary>Gets or sets the DropItemGroups.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.DropItemGroup> DropItemGroups { get; protected set; } = null!;

    /// <summary>Gets or sets the EnterGates.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.EnterGate> EnterGates { get; protected set; } = null!;

    /// <summary>Gets or sets the ExitGates.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.ExitGate> ExitGates { get; protected set; } = null!;

    /// <summary>Gets or sets the MapRequirements.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.AttributeRequirement> MapRequirements { get; protected set; } = null!;

    /// <summary>Gets or sets the MonsterSpawns.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.MonsterSpawnArea> MonsterSpawns { get; protected set; } = null!;

    /// <summary>Gets or sets the TerrainVariants.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.GameMapTerrainVariant> TerrainVariants { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual GameMapDefinition Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new GameMapDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(GameMapDefinition other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.BattleZone = other.BattleZone;
        this.Discriminator = other.Discriminator;
        this.ExpMultiplier = other.ExpMultiplier;
        this.IntroducedIn = other.IntroducedIn;
        this.IsActive = other.IsActive;
        this.Name = other.Name;
        this.Number = other.Number;
        this.SafezoneMap = other.SafezoneMap;
        this.TerrainData = other.TerrainData;
        if (this.CharacterPowerUpDefinitions is not null && other.CharacterPowerUpDefinitions is not null)
        {
            this.CharacterPowerUpDefinitions.Clear();
            foreach (var item in other.CharacterPowerUpDefinitions)
            {
                this.CharacterPowerUpDefinitions.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.DropItemGroups is not null && other.DropItemGroups is not null)
        {
            this.DropItemGroups.Clear();
            foreach (var item in other.DropItemGroups)
            {
                this.DropItemGroups.Add(item);
            }
        }

        if (this.EnterGates is not null && other.EnterGates is not null)
        {
            this.EnterGates.Clear();
            foreach (var item in other.EnterGates)
            {
                this.EnterGates.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.ExitGates is not null && other.ExitGates is not null)
        {
            this.ExitGates.Clear();
            foreach (var item in other.ExitGates)
            {
                this.ExitGates.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.MapRequirements is not null && other.MapRequirements is not null)
        {
            this.MapRequirements.Clear();
            foreach (var item in other.MapRequirements)
            {
                this.MapRequirements.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.MonsterSpawns is not null && other.MonsterSpawns is not null)
        {
            this.MonsterSpawns.Clear();
            foreach (var item in other.MonsterSpawns)
            {
                this.MonsterSpawns.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.TerrainVariants is not null && other.TerrainVariants is not null)
        {
            this.TerrainVariants.Clear();
            foreach (var item in other.TerrainVariants)
            {
                this.TerrainVariants.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
