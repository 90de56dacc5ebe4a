using RENVOLOR.DataModel.Composition;
using RENVOLOR.Interfaces;

namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted SkillComboDefinition.
/// </summary>
public partial class SkillComboDefinition
{
    /// <summary>Gets or sets the MaximumCompletionTime.</summary>
    public virtual TimeSpan MaximumCompletionTime { get; set; }

    /// <summary>Gets or sets the Name.</summary>
    public virtual LocalizedString Name { get; set; }

    /// <summary>Gets or sets the Steps.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.SkillComboStep> Steps { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual SkillComboDefinition Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new SkillComboDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(SkillComboDefinition other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.MaximumCompletionTime = other.MaximumCompletionTime;
        this.Name = other.Name;
        if (this.Steps is not null && other.Steps is not null)
        {
            this.Steps.Clear();
            foreach (var item in other.Steps)
            {
                this.Steps.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
