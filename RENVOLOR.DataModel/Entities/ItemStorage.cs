using RENVOLOR.DataModel.Composition;

namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted ItemStorage.
/// </summary>
public partial class ItemStorage
{
    /// <summary>Gets or sets the Money.</summary>
    public virtual int Money { get; set; }

    /// <summary>Gets or sets the Items.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Entities.Item> Items { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ItemStorage Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemStorage();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ItemStorage other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Money = other.Money;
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
