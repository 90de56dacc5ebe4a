using RENVOLOR.DataModel.Composition;

namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The persisted IncreasableItemOption.
/// </summary>
public partial class IncreasableItemOption : ItemOption
{
    /// <summary>Gets or sets the LevelType.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.LevelType LevelType { get; set; }

    /// <summary>Gets or sets the Weight.</summary>
    public virtual byte Weight { get; set; }

    /// <summary>Gets or sets the LevelDependentOptions.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemOptionOfLevel> LevelDependentOptions { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public override IncreasableItemOption Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new IncreasableItemOption();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(IncreasableItemOption other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        this.LevelType = other.LevelType;
        this.Weight = other.Weight;
        if (this.LevelDependentOptions is not null && other.LevelDependentOptions is not null)
        {
            this.LevelDependentOptions.Clear();
            foreach (var item in other.LevelDependentOptions)
            {
                this.LevelDependentOptions.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
