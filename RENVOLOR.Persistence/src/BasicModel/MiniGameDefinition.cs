/*
 * Persistence-side mini game definition. Its entrance gate and its two ticket items are serialized
 * through typed Raw properties. Its change events, rewards and spawn waves are kept in plain lists
 * that the data-model collections wrap lazily in CollectionAdapter instances. Clone builds a new
 * instance of this type and fills it through AssignValuesOf, which copies the base values and then
 * the identifier. Equality and hashing depend only on Id.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.MiniGameDefinition"/> which is serialized as JSON with resolved references.
/// </summary>
public class MiniGameDefinition : global::RENVOLOR.DataModel.Configuration.MiniGameDefinition, IIdentifiable, IConvertibleTo<MiniGameDefinition>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="Entrance"/> as its basic model.</summary>
    [JsonPropertyName("entrance")]
    public ExitGate? RawEntrance
    {
        // The entrance reads as null unless it is the persistence ExitGate type, and null is what
        // JSON then records.
        get => this.Entrance as ExitGate;
        // A null read from JSON is forwarded unchanged to the base property.
        set => this.Entrance = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.ExitGate? Entrance
    {
        // Forwarding override whose only purpose is the JsonIgnore, so the entrance appears in
        // JSON only as "entrance".
        get => base.Entrance;
        set => base.Entrance = value;
    }

    /// <summary>Gets or sets <see cref="FreeTicketItem"/> as its basic model.</summary>
    [JsonPropertyName("freeTicketItem")]
    public ItemDefinition? RawFreeTicketItem
    {
        // The free ticket and the ticket item are separate references, each cast to the
        // persistence ItemDefinition independently.
        get => this.FreeTicketItem as ItemDefinition;
        set => this.FreeTicketItem = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition? FreeTicketItem
    {
        get => base.FreeTicketItem;
        set => base.FreeTicketItem = value;
    }

    /// <summary>Gets or sets <see cref="TicketItem"/> as its basic model.</summary>
    [JsonPropertyName("ticketItem")]
    public ItemDefinition? RawTicketItem
    {
        // Same cast rule: a ticket item of another implementation reads as null here.
        get => this.TicketItem as ItemDefinition;
        set => this.TicketItem = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition? TicketItem
    {
        get => base.TicketItem;
        set => base.TicketItem = value;
    }

    /// <summary>Gets the serialized items of <see cref="ChangeEvents"/>.</summary>
    [JsonPropertyName("changeEvents")]
    public ICollection<MiniGameChangeEvent> RawChangeEvents { get; } = new List<MiniGameChangeEvent>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.MiniGameChangeEvent> ChangeEvents
    {
        // Built over RawChangeEvents on the first read and cached in the base property, so later
        // reads reuse the same adapter.
        get => base.ChangeEvents ?? (base.ChangeEvents = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.MiniGameChangeEvent, MiniGameChangeEvent>(this.RawChangeEvents));
        protected set
        {
            // The getter creates the adapter before clearing. A null value throws in the foreach
            // once the content has already been cleared.
            this.ChangeEvents.Clear();
            foreach (var item in value)
            {
                this.ChangeEvents.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="Rewards"/>.</summary>
    [JsonPropertyName("rewards")]
    public ICollection<MiniGameReward> RawRewards { get; } = new List<MiniGameReward>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.MiniGameReward> Rewards
    {
        // Rewards wrap their own list, so they are kept apart from change events and spawn waves.
        get => base.Rewards ?? (base.Rewards = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.MiniGameReward, MiniGameReward>(this.RawRewards));
        protected set
        {
            // Content is replaced through the adapter, which keeps RawRewards as the list that is
            // serialized.
            this.Rewards.Clear();
            foreach (var item in value)
            {
                this.Rewards.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="SpawnWaves"/>.</summary>
    [JsonPropertyName("spawnWaves")]
    public ICollection<MiniGameSpawnWave> RawSpawnWaves { get; } = new List<MiniGameSpawnWave>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.MiniGameSpawnWave> SpawnWaves
    {
        // Lazily created adapter over RawSpawnWaves, cached after the first access.
        get => base.SpawnWaves ?? (base.SpawnWaves = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.MiniGameSpawnWave, MiniGameSpawnWave>(this.RawSpawnWaves));
        protected set
        {
            // Same clear-then-add replacement as the other collections. A null value throws after
            // the clear.
            this.SpawnWaves.Clear();
            foreach (var item in value)
            {
                this.SpawnWaves.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.MiniGameDefinition Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // The clone is this persistence type, so its three collections are also backed by Raw
        // lists.
        var clone = new MiniGameDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.MiniGameDefinition other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // The identifier is assigned after the base values are copied.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Two definitions with the same Id are equal even if their content differs.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // The hash comes from Id alone, consistent with Equals.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public MiniGameDefinition Convert()
    {
        // Satisfies IConvertibleTo without allocating a new object.
        return this;
    }
}
