/*
 * Makes the stored castle siege state JSON-serializable: NPC states and guilds each live in a
 * serialized Raw list, and the data-model collection overrides lazily wrap those lists in cached
 * adapters. The entity's inherited Id is exposed through IIdentifiable, and equality and hashing
 * use that Id.
 */
using RENVOLOR.Persistence.Json;
using System.Text.Json.Serialization;

namespace RENVOLOR.Persistence.BasicModel;

public class CastleSiegeData : RENVOLOR.DataModel.Entities.CastleSiegeData, IIdentifiable, IConvertibleTo<CastleSiegeData>
{
    [JsonPropertyName("npcStates")]
    public ICollection<CastleSiegeNpcState> RawNpcStates { get; } = new List<CastleSiegeNpcState>();

    [JsonIgnore]
    public override ICollection<RENVOLOR.DataModel.Entities.CastleSiegeNpcState> NpcStates
    {
        get
        {
            // First read creates and caches the adapter over RawNpcStates; the setter below copies
            // entries in through it rather than replacing it.
            return base.NpcStates ?? (base.NpcStates = new CollectionAdapter<RENVOLOR.DataModel.Entities.CastleSiegeNpcState, BasicModel.CastleSiegeNpcState>(this.RawNpcStates));
        }
        protected set
        {
            this.NpcStates.Clear();
            foreach (RENVOLOR.DataModel.Entities.CastleSiegeNpcState npcState in value)
                this.NpcStates.Add(npcState);
        }
    }

    [JsonPropertyName("guilds")]
    public ICollection<CastleSiegeGuild> RawGuilds { get; } = new List<CastleSiegeGuild>();

    [JsonIgnore]
    public override ICollection<RENVOLOR.DataModel.Entities.CastleSiegeGuild> Guilds
    {
        get
        {
            return base.Guilds ?? (base.Guilds = new CollectionAdapter<RENVOLOR.DataModel.Entities.CastleSiegeGuild, BasicModel.CastleSiegeGuild>(this.RawGuilds));
        }
        protected set
        {
            this.Guilds.Clear();
            foreach (RENVOLOR.DataModel.Entities.CastleSiegeGuild guild in value)
                this.Guilds.Add(guild);
        }
    }

    /// <summary>
    /// Explicit implementation maps IIdentifiable.Id onto the Id inherited from the entity, so no
    /// second Id is stored.
    /// </summary>
    Guid IIdentifiable.Id
    {
        get => this.Id;
        set => this.Id = value;
    }

    public override bool Equals(object? obj)
    {
        return obj is IIdentifiable identifiable ? (identifiable.Id == this.Id) : base.Equals(obj);
    }

    public override int GetHashCode() => this.Id.GetHashCode();

    public CastleSiegeData Convert() => this;
}
