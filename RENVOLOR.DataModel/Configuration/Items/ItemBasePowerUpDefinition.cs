namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The persisted ItemBasePowerUpDefinition.
/// </summary>
public partial class ItemBasePowerUpDefinition
{
    /// <summary>Gets or sets the AggregateType.</summary>
    public virtual RENVOLOR.AttributeSystem.AggregateType AggregateType { get; set; }

    /// <summary>Gets or sets the BaseValue.</summary>
    public virtual float BaseValue { get; set; }

    /// <summary>Gets or sets the BonusPerLevelTable.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemLevelBonusTable? BonusPerLevelTable { get; set; }

    /// <summary>Gets or sets the TargetAttribute.</summary>
    public virtual RENVOLOR.AttributeSystem.AttributeDefinition? TargetAttribute { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ItemBasePowerUpDefinition Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemBasePowerUpDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ItemBasePowerUpDefinition other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.AggregateType = other.AggregateType;
        this.BaseValue = other.BaseValue;
        this.BonusPerLevelTable = other.BonusPerLevelTable;
        this.TargetAttribute = other.TargetAttribute;
    }
}
