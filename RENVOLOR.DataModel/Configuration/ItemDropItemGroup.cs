using RENVOLOR.Interfaces;

namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted ItemDropItemGroup.
/// </summary>
public partial class ItemDropItemGroup
{
    /// <summary>Gets or sets the Chance.</summary>
    public virtual double Chance { get; set; }

    /// <summary>Gets or sets the Description.</summary>
    public virtual LocalizedString Description { get; set; }

    /// <summary>Gets or sets the DropEffect.</summary>
    public virtual RENVOLOR.DataModel.Configuration.ItemDropEffect DropEffect { get; set; }

    /// <summary>Gets or sets the ExcellentOptionsAddChance.</summary>
    public virtual float? ExcellentOptionsAddChance { get; set; }

    /// <summary>Gets or sets the ExcellentOptionsMaximumOptionsPerItem.</summary>
    public virtual int? ExcellentOptionsMaximumOptionsPerItem { get; set; }

    /// <summary>Gets or sets the ItemLevel.</summary>
    public virtual byte? ItemLevel { get; set; }

    /// <summary>Gets or sets the ItemType.</summary>
    public virtual RENVOLOR.DataModel.Configuration.SpecialItemType ItemType { get; set; }

    /// <summary>Gets or sets the MaximumLevel.</summary>
    public virtual byte MaximumLevel { get; set; }

    /// <summary>Gets or sets the MaximumMonsterLevel.</summary>
    public virtual byte? MaximumMonsterLevel { get; set; }

    /// <summary>Gets or sets the MinimumLevel.</summary>
    public virtual byte MinimumLevel { get; set; }

    /// <summary>Gets or sets the MinimumMonsterLevel.</summary>
    public virtual byte? MinimumMonsterLevel { get; set; }

    /// <summary>Gets or sets the MoneyAmount.</summary>
    public virtual int MoneyAmount { get; set; }

    /// <summary>Gets or sets the Monster.</summary>
    public virtual RENVOLOR.DataModel.Configuration.MonsterDefinition? Monster { get; set; }

    /// <summary>Gets or sets the RequiredCharacterLevel.</summary>
    public virtual short RequiredCharacterLevel { get; set; }

    /// <summary>Gets or sets the SourceItemLevel.</summary>
    public virtual byte SourceItemLevel { get; set; }

    /// <summary>Gets or sets the PossibleItems.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemDefinition> PossibleItems { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ItemDropItemGroup Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemDropItemGroup();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ItemDropItemGroup other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.Chance = other.Chance;
        this.Description = other.Description;
        this.DropEffect = other.DropEffect;
        this.ExcellentOptionsAddChance = other.ExcellentOptionsAddChance;
        this.ExcellentOptionsMaximumOptionsPerItem = other.ExcellentOptionsMaximumOptionsPerItem;
        this.ItemLevel = other.ItemLevel;
        this.ItemType = other.ItemType;
        this.MaximumLevel = other.MaximumLevel;
        this.MaximumMonsterLevel = other.MaximumMonsterLevel;
        this.MinimumLevel = other.MinimumLevel;
        this.MinimumMonsterLevel = other.MinimumMonsterLevel;
        this.MoneyAmount = other.MoneyAmount;
        this.Monster = other.Monster;
        this.RequiredCharacterLevel = other.RequiredCharacterLevel;
        this.SourceItemLevel = other.SourceItemLevel;
        if (this.PossibleItems is not null && other.PossibleItems is not null)
        {
            this.PossibleItems.Clear();
            foreach (var item in other.PossibleItems)
            {
                this.PossibleItems.Add(item);
            }
        }
    }
}
