using RENVOLOR.DataModel.Composition;

namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted AppearanceData.
/// </summary>
public partial class AppearanceData
{
    /// <summary>Gets or sets the CharacterClass.</summary>
    public virtual RENVOLOR.DataModel.Configuration.CharacterClass? CharacterClass { get; set; }

    /// <summary>Gets or sets the CharacterStatus.</summary>
    public virtual RENVOLOR.DataModel.Entities.CharacterStatus CharacterStatus { get; set; }

    /// <summary>Gets or sets the FullAncientSetEquipped.</summary>
    public virtual bool FullAncientSetEquipped { get; set; }

    /// <summary>Gets or sets the Pose.</summary>
    public virtual RENVOLOR.DataModel.Entities.CharacterPose Pose { get; set; }

    /// <summary>Gets or sets the EquippedItems.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Entities.ItemAppearance> EquippedItems { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual AppearanceData Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new AppearanceData();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(AppearanceData other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.CharacterClass = other.CharacterClass;
        this.CharacterStatus = other.CharacterStatus;
        this.FullAncientSetEquipped = other.FullAncientSetEquipped;
        this.Pose = other.Pose;
        if (this.EquippedItems is not null && other.EquippedItems is not null)
        {
            this.EquippedItems.Clear();
            foreach (var item in other.EquippedItems)
            {
                this.EquippedItems.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
