using RENVOLOR.Interfaces;

namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted ItemDropItemGroup.
/// </summary>
public partial class ItemDropItemGroup : DropItemGroup
{
    /// <summary>Gets or sets the DropEffect.</summary>
    public virtual RENVOLOR.DataModel.Configuration.ItemDropEffect DropEffect { get; set; }

    /// <summary>Gets or sets the MaximumLevel.</summary>
    public virtual byte MaximumLevel { get; set; }

    /// <summary>Gets or sets the MinimumLevel.</summary>
    public virtual byte MinimumLevel { get; set; }

    /// <summary>Gets or sets the MoneyAmount.</summary>
    public virtual int MoneyAmount { get; set; }

    /// <summary>Gets or sets the RequiredCharacterLevel.</summary>
    public virtual short RequiredCharacterLevel { get; set; }

    /// <summary>Gets or sets the SourceItemLevel.</summary>
    public virtual byte SourceItemLevel { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public override ItemDropItemGroup Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemDropItemGroup();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ItemDropItemGroup other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        this.DropEffect = other.DropEffect;
        this.MaximumLevel = other.MaximumLevel;
        this.MinimumLevel = other.MinimumLevel;
        this.MoneyAmount = other.MoneyAmount;
        this.RequiredCharacterLevel = other.RequiredCharacterLevel;
        this.SourceItemLevel = other.SourceItemLevel;
    }
}
