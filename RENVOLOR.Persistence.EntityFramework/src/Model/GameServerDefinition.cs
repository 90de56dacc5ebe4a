namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.GameServerDefinition"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(GameServerDefinition), Schema = "config")]
internal partial class GameServerDefinition : RENVOLOR.DataModel.Configuration.GameServerDefinition, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets the mapped collection behind <see cref="Endpoints"/>.</summary>
    public ICollection<GameServerEndpoint> RawEndpoints { get; } = new List<GameServerEndpoint>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.GameServerEndpoint> Endpoints => base.Endpoints ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.GameServerEndpoint, GameServerEndpoint>(this.RawEndpoints);

    /// <summary>Gets or sets the key of <see cref="GameConfiguration"/>.</summary>
    public Guid? GameConfigurationId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="GameConfiguration"/>.</summary>
    [ForeignKey(nameof(GameConfigurationId))]
    public GameConfiguration? RawGameConfiguration
    {
        get => base.GameConfiguration as GameConfiguration;
        set => base.GameConfiguration = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.GameConfiguration? GameConfiguration
    {
        get => base.GameConfiguration;
        set
        {
            base.GameConfiguration = value;
            this.GameConfigurationId = this.RawGameConfiguration?.Id;
        }
    }

    /// <summary>Gets the mapped collection behind <see cref="JoinRequirements"/>.</summary>
    public ICollection<AttributeRequirement> RawJoinRequirements { get; } = new List<AttributeRequirement>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.Items.AttributeRequirement> JoinRequirements => base.JoinRequirements ??= new CollectionAdapter<RENVOLOR.DataModel.Configuration.Items.AttributeRequirement, AttributeRequirement>(this.RawJoinRequirements);

    /// <summary>Gets or sets the key of <see cref="ServerConfiguration"/>.</summary>
    public Guid? ServerConfigurationId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="ServerConfiguration"/>.</summary>
    [ForeignKey(nameof(ServerConfigurationId))]
    public GameServerConfiguration? RawServerConfiguration
    {
        get => base.ServerConfiguration as GameServerConfiguration;
        set => base.ServerConfiguration = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.GameServerConfiguration? ServerConfiguration
    {
        get => base.ServerConfiguration;
        set
        {
            base.ServerConfiguration = value;
            this.ServerConfigurationId = this.RawServerConfiguration?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
