/*
 * Stores a game server's definition as JSON. The game configuration and server configuration are
 * single references, each exposed as a JsonIgnore'd override and as a Raw member typed with the
 * persistence class. The endpoints and join requirements are Raw lists that the override getters
 * wrap lazily in a CollectionAdapter. Only the Raw members carry JSON names, so they set the
 * stored shape. Copying and equality go through the Guid Id.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.GameServerDefinition"/> which is serialized as JSON with resolved references.
/// </summary>
public class GameServerDefinition : global::RENVOLOR.DataModel.Configuration.GameServerDefinition, IIdentifiable, IConvertibleTo<GameServerDefinition>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="GameConfiguration"/> as its basic model.</summary>
    [JsonPropertyName("gameConfiguration")]
    public GameConfiguration? RawGameConfiguration
    {
        // Returns null when no configuration is set, and also when the stored one is not the
        // persistence GameConfiguration type.
        get => this.GameConfiguration as GameConfiguration;
        // Stores through the override, so both views see the same reference. Assigning null clears
        // it.
        set => this.GameConfiguration = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.GameConfiguration? GameConfiguration
    {
        // Marked JsonIgnore so the configuration is written only once, under the name
        // gameConfiguration.
        get => base.GameConfiguration;
        set => base.GameConfiguration = value;
    }

    /// <summary>Gets or sets <see cref="ServerConfiguration"/> as its basic model.</summary>
    [JsonPropertyName("serverConfiguration")]
    public GameServerConfiguration? RawServerConfiguration
    {
        // Uses the same cast rule: a server configuration of any other type reads as null here.
        get => this.ServerConfiguration as GameServerConfiguration;
        set => this.ServerConfiguration = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.GameServerConfiguration? ServerConfiguration
    {
        // Shares base storage with RawServerConfiguration, so setting either property changes
        // both.
        get => base.ServerConfiguration;
        set => base.ServerConfiguration = value;
    }

    /// <summary>Gets the serialized items of <see cref="Endpoints"/>.</summary>
    [JsonPropertyName("endpoints")]
    public ICollection<GameServerEndpoint> RawEndpoints { get; } = new List<GameServerEndpoint>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.GameServerEndpoint> Endpoints
    {
        // The adapter over RawEndpoints is created on first read and kept in base.Endpoints.
        get => base.Endpoints ?? (base.Endpoints = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.GameServerEndpoint, GameServerEndpoint>(this.RawEndpoints));
        protected set
        {
            // Reading the getter makes sure the adapter exists. It is then emptied and each new
            // endpoint is added through it.
            this.Endpoints.Clear();
            foreach (var item in value)
            {
                this.Endpoints.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="JoinRequirements"/>.</summary>
    [JsonPropertyName("joinRequirements")]
    public ICollection<AttributeRequirement> RawJoinRequirements { get; } = new List<AttributeRequirement>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Items.AttributeRequirement> JoinRequirements
    {
        // Lazily wraps RawJoinRequirements, in the same way as Endpoints.
        get => base.JoinRequirements ?? (base.JoinRequirements = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Items.AttributeRequirement, AttributeRequirement>(this.RawJoinRequirements));
        protected set
        {
            this.JoinRequirements.Clear();
            foreach (var item in value)
            {
                this.JoinRequirements.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.GameServerDefinition Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // The copy is the persistence type, so it keeps its Raw members. Values come from
        // AssignValuesOf.
        var clone = new GameServerDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.GameServerDefinition other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // The Id is assigned after the base copy, so the final Id comes from other.GetId().
        base.AssignValuesOf(other, gameConfiguration);
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Only the Id decides equality with any IIdentifiable, so two unsaved definitions with
        // Guid.Empty are equal.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // Hashing the Id alone keeps the hash in step with Equals.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public GameServerDefinition Convert()
    {
        // Returns this object itself, not a copy.
        return this;
    }
}
