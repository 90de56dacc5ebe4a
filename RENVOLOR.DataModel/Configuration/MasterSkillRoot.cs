using RENVOLOR.Interfaces;

namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted MasterSkillRoot.
/// </summary>
public partial class MasterSkillRoot
{
    /// <summary>Gets or sets the Id.</summary>
    public virtual Guid Id { get; set; }

    /// <summary>Gets or sets the Name.</summary>
    public virtual LocalizedString Name { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual MasterSkillRoot Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new MasterSkillRoot();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(MasterSkillRoot other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Id = other.Id;
        this.Name = other.Name;
    }
}
