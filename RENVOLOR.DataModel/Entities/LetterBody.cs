namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted LetterBody.
/// </summary>
public partial class LetterBody
{
    /// <summary>Gets or sets the Animation.</summary>
    public virtual byte Animation { get; set; }

    /// <summary>Gets or sets the Header.</summary>
    public virtual RENVOLOR.Interfaces.LetterHeader? Header { get; set; }

    /// <summary>Gets or sets the Id.</summary>
    public virtual Guid Id { get; set; }

    /// <summary>Gets or sets the Message.</summary>
    public virtual string Message { get; set; } = string.Empty;

    /// <summary>Gets or sets the Rotation.</summary>
    public virtual byte Rotation { get; set; }

    /// <summary>Gets or sets the SenderAppearance.</summary>
    public virtual RENVOLOR.DataModel.Entities.AppearanceData? SenderAppearance { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual LetterBody Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new LetterBody();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(LetterBody other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Animation = other.Animation;
        this.Header = other.Header;
        this.Id = other.Id;
        this.Message = other.Message;
        this.Rotation = other.Rotation;
        this.SenderAppearance = other.SenderAppearance;
    }
}
