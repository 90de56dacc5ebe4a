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
    public int Discriminator { get; set; }

    /// <summary>Gets or sets the ExpMultiplier.</summary>
    public double ExpMultiplier { get; set; }

    /// <summary>Gets or sets the IntroducedIn.</summary>
    public RENVOLOR.DataModel.Configuration.GameVersion IntroducedIn { get; set; }

    /// <summary>Gets or sets the IsActive.</summary>
    public bool IsActive { get; set; }

    /// <summary>Gets or sets the Name.</summary>
    public LocalizedString Name { get; set; }

    /// <summary>Gets or sets the Number.</summary>
    public short Number { get; set; }

    /// <summary>Gets or sets the SafezoneMap.</summary>
    public virtual RENVOLOR.DataModel.Configuration.GameMapDefinition? SafezoneMap { get; set; }

    /// <summary>Gets or sets the TerrainData.</summary>
    public byte[]? TerrainData { get; set; }

    /// <summary>Gets or sets the CharacterPowerUpDefinitions.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Attributes.PowerUpDefinition> CharacterPowerUpDefinitions { get; protected set; } = null!;

    /// <summary>Gets or sets the DropItemGroups.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.DropItemGroup> DropItemGroups { get; protected set; } = null!;

    /// <summary>Gets or sets the EnterGates.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.EnterGate> EnterGates { get; protected set; } = null!;

    /// <summary>Gets or sets the ExitGates.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.ExitGate> ExitGates { get; protected set; } = null!;

    /// <summary>Gets or sets the MapRequirements.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.AttributeRequirement> MapRequirements { get; protected set; } = null!;

    /// <summary>Gets or sets the MonsterSpawns.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.MonsterSpawnArea> MonsterSpawns { get; protected set; } = null!;

    /// <summary>Gets or sets the TerrainVariants.</summary>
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
    }
}
