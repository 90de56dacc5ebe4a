/*
 * Persists a chat server definition as JSON, with its endpoints held in a serialized RawEndpoints
 * list. The data-model Endpoints collection is an adapter over that same list. Clone builds a new
 * persistence instance and fills it through AssignValuesOf, which also copies the Id that Equals
 * and GetHashCode rely on.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.ChatServerDefinition"/> which is serialized as JSON with resolved references.
/// </summary>
public class ChatServerDefinition : global::RENVOLOR.DataModel.Configuration.ChatServerDefinition, IIdentifiable, IConvertibleTo<ChatServerDefinition>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets the serialized items of <see cref="Endpoints"/>.</summary>
    [JsonPropertyName("endpoints")]
    public ICollection<ChatServerEndpoint> RawEndpoints { get; } = new List<ChatServerEndpoint>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.ChatServerEndpoint> Endpoints
    {
        // The adapter is built once over RawEndpoints and stored in the base property. Endpoints
        // added through the data-model type therefore land in the list that gets serialized.
        get => base.Endpoints ?? (base.Endpoints = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.ChatServerEndpoint, ChatServerEndpoint>(this.RawEndpoints));
        protected set
        {
            // The getter runs first, so the adapter exists before the contents of RawEndpoints are
            // cleared and refilled item by item.
            this.Endpoints.Clear();
            foreach (var item in value)
            {
                this.Endpoints.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.ChatServerDefinition Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ChatServerDefinition();
        // The copy is made into the persistence type, so the clone keeps the Raw properties used
        // for JSON.
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.ChatServerDefinition other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // The Id is assigned after the base copy, using the value GetId returns for other.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Equality is decided by Id alone for any IIdentifiable, even one of another type.
        // Anything else uses base equality.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // This matches Equals, so two instances with the same Id hash alike.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public ChatServerDefinition Convert()
    {
        return this;
    }
}
