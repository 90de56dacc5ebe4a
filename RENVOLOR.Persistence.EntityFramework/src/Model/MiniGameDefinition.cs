namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.MiniGameDefinition"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(MiniGameDefinition), Schema = "config")]
internal partial class MiniGameDefinition : RENVOLOR.DataModel.Configuration.MiniGameDefinition, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets the mapped collection behind <see cref="ChangeEvents"/>.</summary>
    public ICollection<MiniGameChangeEvent> RawChangeEvents { get; } = new List<MiniGameChangeEvent>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.MiniGameChangeEvent> ChangeEvents => base.ChangeEvents ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.MiniGameChangeEvent, MiniGameChangeEvent>(this.RawChangeEvents);

    /// <summary>Gets or sets the key of <see cref="Entrance"/>.</summary>
    public Guid? EntranceId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Entrance"/>.</summary>
    [ForeignKey(nameof(EntranceId))]
    public ExitGate? RawEntrance
    {
        get => base.Entrance as ExitGate;
        set => base.Entrance = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.ExitGate? Entrance
    {
        get => base.Entrance;
        set
        {
            base.Entrance = value;
            this.EntranceId = this.RawEntrance?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="FreeTicketItem"/>.</summary>
    public Guid? FreeTicketItemId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="FreeTicketItem"/>.</summary>
    [ForeignKey(nameof(FreeTicketItemId))]
    public ItemDefinition? RawFreeTicketItem
    {
        get => base.FreeTicketItem as ItemDefinition;
        set => base.FreeTicketItem = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Items.ItemDefinition? FreeTicketItem
    {
        get => base.FreeTicketItem;
        set
        {
            base.FreeTicketItem = value;
            this.FreeTicketItemId = this.RawFreeTicketItem?.Id;
        }
    }

    /// <summary>Gets the mapped collection behind <see cref="Rewards"/>.</summary>
    public ICollection<MiniGameReward> RawRewards { get; } = new List<MiniGameReward>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.MiniGameReward> Rewards => base.Rewards ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.MiniGameReward, MiniGameReward>(this.RawRewards);

    /// <summary>Gets the mapped collection behind <see cref="SpawnWaves"/>.</summary>
    public ICollection<MiniGameSpawnWave> RawSpawnWaves { get; } = new List<MiniGameSpawnWave>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.MiniGameSpawnWave> SpawnWaves => base.SpawnWaves ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.MiniGameSpawnWave, MiniGameSpawnWave>(this.RawSpawnWaves);

    /// <summary>Gets or sets the key of <see cref="TicketItem"/>.</summary>
    public Guid? TicketItemId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="TicketItem"/>.</summary>
    [ForeignKey(nameof(TicketItemId))]
    public ItemDefinition? RawTicketItem
    {
        get => base.TicketItem as ItemDefinition;
        set => base.TicketItem = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.Items.ItemDefinition? TicketItem
    {
        get => base.TicketItem;
        set
        {
            base.TicketItem = value;
            this.TicketItemId = this.RawTicketItem?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
