using RENVOLOR.DataModel.Composition;

namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted Item.
/// </summary>
public partial class Item
{
    /// <summary>Gets or sets the Definition.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemDefinition? Definition { get; set; }

    /// <summary>Gets or sets the Durability.</summary>
    public virtual double Durability { get; set; }

    /// <summary>Gets or sets the HasSkill.</summary>
    public virtual bool HasSkill { get; set; }

    /// <summary>Gets or sets the ItemSlot.</summary>
    public virtual byte ItemSlot { get; set; }

    /// <summary>Gets or sets the Level.</summary>
    public virtual byte Level { get; set; }

    /// <summary>Gets or sets the PentagramElement.</summary>
    public virtual byte PentagramElement { get; set; }

    /// <summary>Gets or sets the PentagramErrtels.</summary>
    public virtual string? PentagramErrtels { get; set; }

    /// <summary>Gets or sets the PetExperience.</summary>
    public virtual int PetExperience { get; set; }

    /// <summary>Gets or sets the Serial.</summary>
    public virtual Guid? Serial { get; set; }

    /// <summary>Gets or sets the SocketCount.</summary>
    public virtual int SocketCount { get; set; }

    /// <summary>Gets or sets the StorePrice.</summary>
    public virtual int? StorePrice { get; set; }

    /// <summary>Gets or sets the StorePriceCoinType.</summary>
    public virtual RENVOLOR.DataModel.Configuration.CashShopCoinType? StorePriceCoinType { get; set; }

    /// <summary>Gets or sets the StorePriceItemDefinition.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemDefinition? StorePriceItemDefinition { get; set; }

    /// <summary>Gets or sets the ItemOptions.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Entities.ItemOptionLink> ItemOptions { get; protected set; } = null!;

    /// <summary>Gets or sets the ItemSetGroups.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemOfItemSet> ItemSetGroups { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual Item Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new Item();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(Item other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Definition = other.Definition;
        this.Durability = other.Durability;
        this.HasSkill = other.HasSkill;
        this.ItemSlot = other.ItemSlot;
        this.Level = other.Level;
        this.PentagramElement = other.PentagramElement;
        this.PentagramErrtels = other.PentagramErrtels;
        this.PetExperience = other.PetExperience;
        this.Serial = other.Serial;
        this.SocketCount = other.SocketCount;
        this.StorePrice = other.StorePrice;
        this.StorePriceCoinType = other.StorePriceCoinType;
        this.StorePriceItemDefinition = other.StorePriceItemDefinition;
        if (this.ItemOptions is not null && other.ItemOptions is not null)
        {
            this.ItemOptions.Clear();
            foreach (var item in other.ItemOptions)
            {
                this.ItemOptions.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.ItemSetGroups is not null && other.ItemSetGroups is not null)
        {
            this.ItemSetGroups.Clear();
            foreach (var item in other.ItemSetGroups)
            {
                this.ItemSetGroups.Add(item);
            }
        }
    }
}
