namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Entities.LetterBody"/> in the "data" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(LetterBody), Schema = "data")]
internal partial class LetterBody : RENVOLOR.DataModel.Entities.LetterBody, IIdentifiable
{
    /// <summary>Gets or sets the key of <see cref="Header"/>.</summary>
    public Guid? HeaderId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Header"/>.</summary>
    [ForeignKey(nameof(HeaderId))]
    public LetterHeader? RawHeader
    {
        get => base.Header as LetterHeader;
        set => base.Header = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.Interfaces.LetterHeader? Header
    {
        get => base.Header;
        set
        {
            base.Header = value;
            this.HeaderId = this.RawHeader?.Id;
        }
    }

    /// <summary>Gets or sets the key of <see cref="SenderAppearance"/>.</summary>
    public Guid? SenderAppearanceId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="SenderAppearance"/>.</summary>
    [ForeignKey(nameof(SenderAppearanceId))]
    public AppearanceData? RawSenderAppearance
    {
        get => base.SenderAppearance as AppearanceData;
        set => base.SenderAppearance = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Entities.AppearanceData? SenderAppearance
    {
        get => base.SenderAppearance;
        set
        {
            base.SenderAppearance = value;
            this.SenderAppearanceId = this.RawSenderAppearance?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
