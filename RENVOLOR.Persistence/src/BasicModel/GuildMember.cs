namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Entities.GuildMember"/> which is serialized as JSON with resolved references.
/// </summary>
public class GuildMember : global::RENVOLOR.DataModel.Entities.GuildMember, IIdentifiable, IConvertibleTo<GuildMember>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets the id of the guild of the member.</summary>
    public Guid GuildId { get; set; }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Entities.GuildMember Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new GuildMember();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Entities.GuildMember other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public GuildMember Convert()
    {
        return this;
    }
}
