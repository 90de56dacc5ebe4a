namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Configuration.ConnectServerDefinition"/> in the "config" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(ConnectServerDefinition), Schema = "config")]
internal partial class ConnectServerDefinition : RENVOLOR.DataModel.Configuration.ConnectServerDefinition, IIdentifiable
{
    /// <summary>Gets or sets the key of <see cref="Client"/>.</summary>
    public Guid? ClientId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Client"/>.</summary>
    [ForeignKey(nameof(ClientId))]
    public GameClientDefinition? RawClient
    {
        get => base.Client as GameClientDefinition;
        set => base.Client = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Configuration.GameClientDefinition? Client
    {
        get => base.Client;
        set
        {
            base.Client = value;
            this.ClientId = this.RawClient?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
