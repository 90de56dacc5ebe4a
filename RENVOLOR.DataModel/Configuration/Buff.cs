namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted Buff.
/// </summary>
public partial class Buff
{
    /// <summary>Gets or sets the MagicEffectDefinition.</summary>
    public virtual RENVOLOR.DataModel.Configuration.MagicEffectDefinition? MagicEffectDefinition { get; set; }

    /// <summary>Gets or sets the MaximumLevel.</summary>
    public virtual int? MaximumLevel { get; set; }

    /// <summary>Gets or sets the MinimumLevel.</summary>
    public virtual int? MinimumLevel { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual Buff Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new Buff();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(Buff other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.MagicEffectDefinition = other.MagicEffectDefinition;
        this.MaximumLevel = other.MaximumLevel;
        this.MinimumLevel = other.MinimumLevel;
    }
}
