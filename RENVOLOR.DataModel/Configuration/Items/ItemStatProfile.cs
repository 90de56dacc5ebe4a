using RENVOLOR.DataModel.Composition;

namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The persisted ItemStatProfile.
/// </summary>
public partial class ItemStatProfile
{
    /// <summary>
    /// The name of the profile which applies to items without a profile of their own.
    /// </summary>
    public const string DefaultName = "default";

    /// <summary>Gets or sets the ExcellentLevelAdd.</summary>
    public virtual int? ExcellentLevelAdd { get; set; }

    /// <summary>Gets or sets the LevelPerItemLevel.</summary>
    public virtual int? LevelPerItemLevel { get; set; }

    /// <summary>Gets or sets the Name.</summary>
    public virtual string Name { get; set; } = string.Empty;

    /// <summary>Gets or sets the StrengthPerOptionLevel.</summary>
    public virtual int? StrengthPerOptionLevel { get; set; }

    /// <summary>Gets or sets the RequirementFormulas.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemRequirementFormula> RequirementFormulas { get; protected set; } = null!;

    /// <summary>Gets or sets the StatTerms.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemStatTerms> StatTerms { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ItemStatProfile Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemStatProfile();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ItemStatProfile other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.ExcellentLevelAdd = other.ExcellentLevelAdd;
        this.LevelPerItemLevel = other.LevelPerItemLevel;
        this.Name = other.Name;
        this.StrengthPerOptionLevel = other.StrengthPerOptionLevel;
        if (this.RequirementFormulas is not null && other.RequirementFormulas is not null)
        {
            this.RequirementFormulas.Clear();
            foreach (var item in other.RequirementFormulas)
            {
                this.RequirementFormulas.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.StatTerms is not null && other.StatTerms is not null)
        {
            this.StatTerms.Clear();
            foreach (var item in other.StatTerms)
            {
                this.StatTerms.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
