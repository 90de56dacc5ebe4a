/*
 * Persists a chat server endpoint as JSON, exposing its game client reference as the persistence
 * GameClientDefinition through RawClient. The data-model Client property is kept out of the
 * serializer with JsonIgnore. Cloning copies the values and Id, and equality and hashing follow
 * the Id.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.ChatServerEndpoint"/> which is serialized as JSON with resolved references.
/// </summary>
public class ChatServerEndpoint : global::RENVOLOR.DataModel.Configuration.ChatServerEndpoint, IIdentifiable, IConvertibleTo<ChatServerEndpoint>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="Client"/> as its basic model.</summary>
    [JsonPropertyName("client")]
    public GameClientDefinition? RawClient
    {
        // This returns null when the client is not the persistence GameClientDefinition, so that
        // reference is not serialized.
        get => this.Client as GameClientDefinition;
        // A null value is passed through unchanged. The operator only affects compile-time
        // nullability checks.
        set => this.Client = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.GameClientDefinition? Client
    {
        get => base.Client;
        set => base.Client = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.ChatServerEndpoint Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ChatServerEndpoint();
        // Filling the new instance through AssignValuesOf gives it the same Id, so it is equal to
        // the source.
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.ChatServerEndpoint other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // The Id comes from other through GetId, after the inherited values are assigned.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Any IIdentifiable with the same Id counts as equal. Otherwise base equality decides.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // This hash agrees with Id-based Equals.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public ChatServerEndpoint Convert()
    {
        return this;
    }
}
