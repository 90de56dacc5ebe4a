using RENVOLOR.DataModel.Composition;
using RENVOLOR.Interfaces;

namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The persisted ItemSetGroup.
/// </summary>
public partial class ItemSetGroup
{
    /// <summary>Gets or sets the AlwaysApplies.</summary>
    public virtual bool AlwaysApplies { get; set; }

    /// <summary>Gets or sets the CountDistinct.</summary>
    public virtual bool CountDistinct { get; set; }

    /// <summary>Gets or sets the MinimumItemCount.</summary>
    public virtual int MinimumItemCount { get; set; }

    /// <summary>Gets or sets the Name.</summary>
    public virtual LocalizedString Name { get; set; }

    /// <summary>Gets or sets the Options.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition? Options { get; set; }

    /// <summary>Gets or sets the SetLevel.</summary>
    public virtual int SetLevel { get; set; }

    /// <summary>Gets or sets the Items.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemOfItemSet> Items { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ItemSetGroup Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemSetGroup();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ItemSetGroup other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.AlwaysApplies = other.AlwaysApplies;
        this.CountDistinct = other.CountDistinct;
        this.MinimumItemCount = other.MinimumItemCount;
        this.Name = other.Name;
        this.Options = other.Options;
        this.SetLevel = other.SetLevel;
        if (this.Items is not null && other.Items is not null)
        {
            this.Items.Clear();
            foreach (var item in other.Items)
            {
                this.Items.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
