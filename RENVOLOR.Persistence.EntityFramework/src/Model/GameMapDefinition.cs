namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.GameMapDefinition"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(GameMapDefinition), Schema = "config")]
internal partial class GameMapDefinition : RENVOLOR.DataModel.Configuration.GameMapDefinition, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="BattleZone"/>.</summary>
    public Guid? BattleZoneId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="BattleZone"/>.</summary>
    [ForeignKey(nameof(BattleZoneId))]
    public BattleZoneDefinition? RawBattleZone
    {
        get => base.BattleZone as BattleZoneDefinition;
        set => base.BattleZone = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.BattleZoneDefinition? BattleZone
    {
        get => base.BattleZone;
        set
        {
            base.BattleZone = value;
            this.BattleZoneId = this.RawBattleZone?.Id;
        }
    }

    /// <summary>Gets the mapped collection behind <see cref="CharacterPowerUpDefinitions"/>.</summary>
    public ICollection<PowerUpDefinition> RawCharacterPowerUpDefinitions { get; } = new List<PowerUpDefinition>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Attributes.PowerUpDefinition> CharacterPowerUpDefinitions => base.CharacterPowerUpDefinitions ??= new CollectionAdapter<RENVOLOR.DataModel.Attributes.PowerUpDefinition, PowerUpDefinition>(this.RawCharacterPowerUpDefinitions);

    /// <summary>Gets the join entries which hold <see cref="DropItemGroups"/>.</summary>
    public ICollection<GameMapDefinitionDropItemGroup> JoinedDropItemGroups { get; } = new List<GameMapDefinitionDropItemGroup>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.DropItemGroup> DropItemGroups => base.DropItemGroups ??= new ManyToManyCollectionAdapter<RENVOLOR.DataModel.Configuration.DropItemGroup, GameMapDefinitionDropItemGroup>(this.JoinedDropItemGroups, joinEntity => joinEntity.DropItemGroup, entity => new GameMapDefinitionDropItemGroup { GameMapDefinition = this, GameMapDefinitionId = this.Id, DropItemGroup = (DropItemGroup)entity, DropItemGroupId = ((DropItemGroup)entity).Id });

    /// <summary>Gets the mapped collection behind <see cref="EnterGates"/>.</summary>
    public ICollection<EnterGate> RawEnterGates { get; } = new List<EnterGate>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.EnterGate> EnterGates => base.EnterGates ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.EnterGate, EnterGate>(this.RawEnterGates);

    /// <summary>Gets the mapped collection behind <see cref="ExitGates"/>.</summary>
    public ICollection<ExitGate> RawExitGates { get; } = new List<ExitGate>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.ExitGate> ExitGates => base.ExitGates ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.ExitGate, ExitGate>(this.RawExitGates);

    /// <summary>Gets the mapped collection behind <see cref="MapRequirements"/>.</summary>
    public ICollection<AttributeRequirement> RawMapRequirements { get; } = new List<AttributeRequirement>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.AttributeRequirement> MapRequirements => base.MapRequirements ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Items.AttributeRequirement, AttributeRequirement>(this.RawMapRequirements);

    /// <summary>Gets the mapped collection behind <see cref="MonsterSpawns"/>.</summary>
    public ICollection<MonsterSpawnArea> RawMonsterSpawns { get; } = new List<MonsterSpawnArea>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.MonsterSpawnArea> MonsterSpawns => base.MonsterSpawns ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.MonsterSpawnArea, MonsterSpawnArea>(this.RawMonsterSpawns);

    /// <summary>Gets or sets the key of <see cref="SafezoneMap"/>.</summary>
    public Guid? SafezoneMapId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="SafezoneMap"/>.</summary>
    [ForeignKey(nameof(SafezoneMapId))]
    public GameMapDefinition? RawSafezoneMap
    {
        get => base.SafezoneMap as GameMapDefinition;
        set => base.SafezoneMap = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.GameMapDefinition? SafezoneMap
    {
        get => base.SafezoneMap;
        set
        {
            base.SafezoneMap = value;
            this.SafezoneMapId = this.RawSafezoneMap?.Id;
        }
    }

    /// <summary>Gets the mapped collection behind <see cref="TerrainVariants"/>.</summary>
    public ICollection<GameMapTerrainVariant> RawTerrainVariants { get; } = new List<GameMapTerrainVariant>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.GameMapTerrainVariant> TerrainVariants => base.TerrainVariants ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.GameMapTerrainVariant, GameMapTerrainVariant>(this.RawTerrainVariants);

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
