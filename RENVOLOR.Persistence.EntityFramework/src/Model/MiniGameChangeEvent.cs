namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.MiniGameChangeEvent"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(MiniGameChangeEvent), Schema = "config")]
internal partial class MiniGameChangeEvent : RENVOLOR.DataModel.Configuration.MiniGameChangeEvent, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the key of <see cref="SpawnArea"/>.</summary>
    public Guid? SpawnAreaId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="SpawnArea"/>.</summary>
    [ForeignKey(nameof(SpawnAreaId))]
    public MonsterSpawnArea? RawSpawnArea
    {
        get => base.SpawnArea as MonsterSpawnArea;
        set => base.SpawnArea = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.MonsterSpawnArea? SpawnArea
    {
        get => base.SpawnArea;
        set
        {
            base.SpawnArea = value;
            this.SpawnAreaId = this.RawSpawnArea?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="TargetDefinition"/>.</summary>
    public Guid? TargetDefinitionId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="TargetDefinition"/>.</summary>
    [ForeignKey(nameof(TargetDefinitionId))]
    public MonsterDefinition? RawTargetDefinition
    {
        get => base.TargetDefinition as MonsterDefinition;
        set => base.TargetDefinition = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.MonsterDefinition? TargetDefinition
    {
        get => base.TargetDefinition;
        set
        {
            base.TargetDefinition = value;
            this.TargetDefinitionId = this.RawTargetDefinition?.Id;
        }
    }

    /// <summary>Gets the mapped collection behind <see cref="TerrainChanges"/>.</summary>
    public ICollection<MiniGameTerrainChange> RawTerrainChanges { get; } = new List<MiniGameTerrainChange>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.MiniGameTerrainChange> TerrainChanges => base.TerrainChanges ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.MiniGameTerrainChange, MiniGameTerrainChange>(this.RawTerrainChanges);

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
