namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.Interfaces.Guild"/> which is serialized as JSON with resolved references.
/// </summary>
public class Guild : global::RENVOLOR.Interfaces.Guild, IIdentifiable, IConvertibleTo<Guild>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="Hostility"/> as its basic model.</summary>
    [JsonPropertyName("hostility")]
    public Guild? RawHostility
    {
        get => this.Hostility as Guild;
        set => this.Hostility = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.Interfaces.Guild? Hostility
    {
        get => base.Hostility;
        set => base.Hostility = value;
    }

    /// <summary>Gets or sets <see cref="AllianceGuild"/> as its basic model.</summary>
    [JsonPropertyName("allianceGuild")]
    public Guild? RawAllianceGuild
    {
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
    public Guild Convert()
    {
        return this;
    }
}
