/*
 * Stores a game server endpoint as JSON. The only reference is its client, exposed through
 * RawClient with the concrete GameClientDefinition type while the JsonIgnore'd Client shares the
 * same base storage. Cloning and equality follow the Id.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.GameServerEndpoint"/> which is serialized as JSON with resolved references.
/// </summary>
public class GameServerEndpoint : global::RENVOLOR.DataModel.Configuration.GameServerEndpoint, IIdentifiable, IConvertibleTo<GameServerEndpoint>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="Client"/> as its basic model.</summary>
    [JsonPropertyName("client")]
    public GameClientDefinition? RawClient
    {
        // Yields null when no client is set, or when the stored client is not the persistence
        // GameClientDefinition type.
        get => this.Client as GameClientDefinition;
        set => this.Client = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.GameClientDefinition? Client
    {
        // JsonIgnore keeps the client from being written twice. Reads and writes still use the
        // base storage shared with RawClient.
        get => base.Client;
        set => base.Client = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.GameServerEndpoint Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // Creates the persistence type, then copies the values and Id through AssignValuesOf.
        var clone = new GameServerEndpoint();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.GameServerEndpoint other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Any IIdentifiable with the same Id is equal, regardless of class.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public GameServerEndpoint Convert()
    {
        return this;
    }
}
