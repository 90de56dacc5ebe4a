/*
 * Stores a guild as JSON. Its members are held as concrete GuildMember objects in RawMembers, and
 * game code reads them through the lazily built Members adapter. Hostility and AllianceGuild are
 * references to other guilds, exposed both as interface-typed JsonIgnore'd overrides and as Raw
 * members typed with this class. The Id used for copying and equality is inherited, not declared
 * here.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Entities.Guild"/> which is serialized as JSON with resolved references.
/// </summary>
public class Guild : global::RENVOLOR.DataModel.Entities.Guild, IIdentifiable, IConvertibleTo<Guild>
{
    /// <summary>Gets the serialized items of <see cref="Members"/>.</summary>
    [JsonPropertyName("members")]
    public ICollection<GuildMember> RawMembers { get; } = new List<GuildMember>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Entities.GuildMember> Members
    {
        // The first read wraps RawMembers in an adapter and caches it in base.Members. Later reads
        // reuse that same adapter.
        get => base.Members ?? (base.Members = new CollectionAdapter<global::RENVOLOR.DataModel.Entities.GuildMember, GuildMember>(this.RawMembers));
        protected set
        {
            // The adapter is refilled rather than replaced, because RawMembers has no setter.
            this.Members.Clear();
            foreach (var item in value)
            {
                this.Members.Add(item);
            }
        }
    }

    /// <summary>Gets or sets <see cref="Hostility"/> as its basic model.</summary>
    [JsonPropertyName("hostility")]
    public Guild? RawHostility
    {
        // The override is typed as the interface Guild, so a hostile guild that is not this
        // persistence class reads as null here.
        get => this.Hostility as Guild;
        set => this.Hostility = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.Interfaces.Guild? Hostility
    {
        // JsonIgnore keeps the reference out of the JSON. RawHostility reads and writes the same
        // base storage.
        get => base.Hostility;
        set => base.Hostility = value;
    }

    /// <summary>Gets or sets <see cref="AllianceGuild"/> as its basic model.</summary>
    [JsonPropertyName("allianceGuild")]
    public Guild? RawAllianceGuild
    {
        // Uses the same cast rule: an alliance guild of another type serializes as null.
        get => this.AllianceGuild as Guild;
        set => this.AllianceGuild = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.Interfaces.Guild? AllianceGuild
    {
        get => base.AllianceGuild;
        set => base.AllianceGuild = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Entities.Guild Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new Guild();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Entities.Guild other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // The Id is set after the base copy, from other.GetId().
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Any IIdentifiable with the same Id is equal, so two new guilds still holding Guid.Empty
        // compare equal.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public Guild Convert()
    {
        return this;
    }
}
