namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.MonsterSpawnArea"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(MonsterSpawnArea), Schema = "config")]
internal partial class MonsterSpawnArea : RENVOLOR.DataModel.Configuration.MonsterSpawnArea, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="GameMap"/>.</summary>
    public Guid? GameMapId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="GameMap"/>.</summary>
    [ForeignKey(nameof(GameMapId))]
    public GameMapDefinition? RawGameMap
    {
        get => base.GameMap as GameMapDefinition;
        set => base.GameMap = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.GameMapDefinition? GameMap
    {
        get => base.GameMap;
        set
        {
            base.GameMap = value;
            this.GameMapId = this.RawGameMap?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="MonsterDefinition"/>.</summary>
    public Guid? MonsterDefinitionId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="MonsterDefinition"/>.</summary>
    [ForeignKey(nameof(MonsterDefinitionId))]
    public MonsterDefinition? RawMonsterDefinition
    {
        get => base.MonsterDefinition as MonsterDefinition;
        set => base.MonsterDefinition = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.MonsterDefinition? MonsterDefinition
    {
        get => base.MonsterDefinition;
        set
        {
            base.MonsterDefinition = value;
            this.MonsterDefinitionId = this.RawMonsterDefinition?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
