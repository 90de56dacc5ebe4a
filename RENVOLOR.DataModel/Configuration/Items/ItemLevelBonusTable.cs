using RENVOLOR.DataModel.Composition;
using RENVOLOR.Interfaces;

namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The persisted ItemLevelBonusTable.
/// </summary>
public partial class ItemLevelBonusTable
{
    /// <summary>Gets or sets the Description.</summary>
    public virtual LocalizedString Description { get; set; }

    /// <summary>Gets or sets the Name.</summary>
    public virtual LocalizedString Name { get; set; }

    /// <summary>Gets or sets the BonusPerLevel.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.LevelBonus> BonusPerLevel { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ItemLevelBonusTable Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemLevelBonusTable();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ItemLevelBonusTable other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Description = other.Description;
        this.Name = other.Name;
        if (this.BonusPerLevel is not null && other.BonusPerLevel is not null)
        {
            this.BonusPerLevel.Clear();
            foreach (var item in other.BonusPerLevel)
            {
                this.BonusPerLevel.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
