using RENVOLOR.DataModel.Composition;
using RENVOLOR.Interfaces;

namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The persisted ItemOptionDefinition.
/// </summary>
public partial class ItemOptionDefinition
{
    /// <summary>Gets or sets the AddChance.</summary>
    public virtual float AddChance { get; set; }

    /// <summary>Gets or sets the AddsRandomly.</summary>
    public virtual bool AddsRandomly { get; set; }

    /// <summary>Gets or sets the MaximumOptionsPerItem.</summary>
    public virtual int MaximumOptionsPerItem { get; set; }

    /// <summary>Gets or sets the Name.</summary>
    public virtual LocalizedString Name { get; set; }

    /// <summary>Gets or sets the PossibleOptions.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.IncreasableItemOption> PossibleOptions { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ItemOptionDefinition Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemOptionDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ItemOptionDefinition other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.AddChance = other.AddChance;
        this.AddsRandomly = other.AddsRandomly;
        this.MaximumOptionsPerItem = other.MaximumOptionsPerItem;
        this.Name = other.Name;
        if (this.PossibleOptions is not null && other.PossibleOptions is not null)
        {
            this.PossibleOptions.Clear();
            foreach (var item in other.PossibleOptions)
            {
                this.PossibleOptions.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
