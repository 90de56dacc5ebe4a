namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Entities.LetterBody"/> which is serialized as JSON with resolved references.
/// </summary>
public class LetterBody : global::RENVOLOR.DataModel.Entities.LetterBody, IIdentifiable, IConvertibleTo<LetterBody>
{
    /// <summary>Gets or sets <see cref="Header"/> as its basic model.</summary>
    [JsonPropertyName("header")]
    public LetterHeader? RawHeader
    {
        get => this.Header as LetterHeader;
        set => this.Header = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.Interfaces.LetterHeader? Header
    {
        get => base.Header;
        set => base.Header = value;
    }

    /// <summary>Gets or sets <see cref="SenderAppearance"/> as its basic model.</summary>
    [JsonPropertyName("senderAppearance")]
    public AppearanceData? RawSenderAppearance
    {
        get => this.SenderAppearance as AppearanceData;
        set => this.SenderAppearance = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Entities.AppearanceData? SenderAppearance
    {
        get => base.SenderAppearance;
        set => base.SenderAppearance = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Entities.LetterBody Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new LetterBody();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Entities.LetterBody other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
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
    public LetterBody Convert()
    {
        return this;
    }
}
