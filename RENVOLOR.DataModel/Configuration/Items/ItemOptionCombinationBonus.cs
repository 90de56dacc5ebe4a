using RENVOLOR.DataModel.Composition;
using RENVOLOR.Interfaces;

namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The persisted ItemOptionCombinationBonus.
/// </summary>
public partial class ItemOptionCombinationBonus
{
    /// <summary>Gets or sets the AppliesMultipleTimes.</summary>
    public virtual bool AppliesMultipleTimes { get; set; }

    /// <summary>Gets or sets the Bonus.</summary>
    public virtual RENVOLOR.DataModel.Attributes.PowerUpDefinition? Bonus { get; set; }

    /// <summary>Gets or sets the Description.</summary>
    public virtual LocalizedString Description { get; set; }

    /// <summary>Gets or sets the Number.</summary>
    public virtual int Number { get; set; }

    /// <summary>Gets or sets the Requirements.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.CombinationBonusRequirement> Requirements { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ItemOptionCombinationBonus Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemOptionCombinationBonus();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ItemOptionCombinationBonus other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.AppliesMultipleTimes = other.AppliesMultipleTimes;
        this.Bonus = other.Bonus;
        this.Description = other.Description;
        this.Number = other.Number;
        if (this.Requirements is not null && other.Requirements is not null)
        {
            this.Requirements.Clear();
            foreach (var item in other.Requirements)
            {
                this.Requirements.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
