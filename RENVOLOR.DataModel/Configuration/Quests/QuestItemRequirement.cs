namespace RENVOLOR.DataModel.Configuration.Quests;

/// <summary>
/// The persisted QuestItemRequirement.
/// </summary>
public partial class QuestItemRequirement
{
    /// <summary>Gets or sets the DropItemGroup.</summary>
    public virtual RENVOLOR.DataModel.Configuration.DropItemGroup? DropItemGroup { get; set; }

    /// <summary>Gets or sets the Item.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemDefinition? Item { get; set; }

    /// <summary>Gets or sets the MinimumNumber.</summary>
    public virtual int MinimumNumber { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual QuestItemRequirement Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new QuestItemRequirement();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(QuestItemRequirement other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.DropItemGroup = other.DropItemGroup;
        this.Item = other.Item;
        this.MinimumNumber = other.MinimumNumber;
    }
}
