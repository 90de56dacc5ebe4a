namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of a chat server definition in the "config" schema. It is converted from and to
/// <see cref="DataModel.Configuration.ChatServerDefinition"/> instead of deriving from it.
/// </summary>
[Table(nameof(ChatServerDefinition), Schema = "config")]
public sealed partial class ChatServerDefinition : IIdentifiable
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets the identifier of the server.</summary>
    public byte ServerId { get; set; }

    /// <summary>Gets or sets the description.</summary>
    public string Description { get; set; } = string.Empty;

    /// <summary>Gets or sets the maximum number of connections.</summary>
    public int MaximumConnections { get; set; }

    /// <summary>Gets or sets the time after which an inactive client is disconnected.</summary>
    public TimeSpan ClientTimeout { get; set; }

    /// <summary>Gets or sets the interval in which inactive clients are cleaned up.</summary>
    public TimeSpan ClientCleanUpInterval { get; set; }

    /// <summary>Gets or sets the interval in which empty rooms are cleaned up.</summary>
    public TimeSpan RoomCleanUpInterval { get; set; }

    /// <summary>Gets the endpoints of the server.</summary>
    internal ICollection<ChatServerEndpoint> RawEndpoints { get; } = new List<ChatServerEndpoint>();

    /// <inheritdoc />
    public DataModel.Configuration.ChatServerDefinition? AsDatabaseModel()
    {
        var definition = new DataModel.Configuration.ChatServerDefinition
        {
            ServerId = this.ServerId,
            Description = this.Description,
            MaximumConnections = this.MaximumConnections,
            ClientTimeout = this.ClientTimeout,
            ClientCleanUpInterval = this.ClientCleanUpInterval,
            RoomCleanUpInterval = this.RoomCleanUpInterval,
        };
        foreach (var endpoint in this.RawEndpoints)
        {
            definition.Endpoints.Add(endpoint);
        }

        return definition;
    }
}

/// <summary>
/// Converts a <see cref="DataModel.Configuration.ChatServerDefinition"/> into its persistence model.
/// </summary>
internal static class ChatServerDefinitionExtensions
{
    /// <summary>
    /// Creates the persistence model object with the values of the data model object; its
    /// endpoints which are persistence model objects are taken over.
    /// </summary>
    /// <param name="definition">The data model object.</param>
    /// <returns>The persistence model object.</returns>
    public static ChatServerDefinition AsPersistanceFrameworkModel(this DataModel.Configuration.ChatServerDefinition definition)
    {
        var model = new ChatServerDefinition
        {
            Id = definition.GetId(),
            ServerId = definition.ServerId,
            Description = definition.Description,
            MaximumConnections = definition.MaximumConnections,
            ClientTimeout = definition.ClientTimeout,
            ClientCleanUpInterval = definition.ClientCleanUpInterval,
            RoomCleanUpInterval = definition.RoomCleanUpInterval,
        };
        foreach (var endpoint in definition.Endpoints?.OfType<ChatServerEndpoint>() ?? [])
        {
            model.RawEndpoints.Add(endpoint);
        }

        return model;
    }
}
