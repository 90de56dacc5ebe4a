using RENVOLOR.DataModel.Composition;

namespace RENVOLOR.DataModel.Configuration.ItemCrafting;

/// <summary>
/// The persisted SimpleCraftingSettings.
/// </summary>
public partial class SimpleCraftingSettings
{
    /// <summary>Gets or sets the MaximumSuccessPercent.</summary>
    public virtual byte MaximumSuccessPercent { get; set; }

    /// <summary>Gets or sets the Money.</summary>
    public virtual int Money { get; set; }

    /// <summary>Gets or sets the MoneyPerFinalSuccessPercentage.</summary>
    public virtual int MoneyPerFinalSuccessPercentage { get; set; }

    /// <summary>Gets or sets the MultipleAllowed.</summary>
    public virtual bool MultipleAllowed { get; set; }

    /// <summary>Gets or sets the NpcPriceDivisor.</summary>
    public virtual int NpcPriceDivisor { get; set; }

    /// <summary>Gets or sets the ResultItemExcellentOptionChance.</summary>
    public virtual byte ResultItemExcellentOptionChance { get; set; }

    /// <summary>Gets or sets the ResultItemLuckOptionChance.</summary>
    public virtual byte ResultItemLuckOptionChance { get; set; }

    /// <summary>Gets or sets the ResultItemMaxExcOptionCount.</summary>
    public virtual byte ResultItemMaxExcOptionCount { get; set; }

    /// <summary>Gets or sets the ResultItemSelect.</summary>
    public virtual RENVOLOR.DataModel.Configuration.ItemCrafting.ResultItemSelection ResultItemSelect { get; set; }

    /// <summary>Gets or sets the ResultItemSkillChance.</summary>
    public virtual byte ResultItemSkillChance { get; set; }

    /// <summary>Gets or sets the SuccessPercent.</summary>
    public virtual byte SuccessPercent { get; set; }

    /// <summary>Gets or sets the SuccessPercentageAdditionForAncientItem.</summary>
    public virtual int SuccessPercentageAdditionForAncientItem { get; set; }

    /// <summary>Gets or sets the SuccessPercentageAdditionForExcellentItem.</summary>
    public virtual int SuccessPercentageAdditionForExcellentItem { get; set; }

    /// <summary>Gets or sets the SuccessPercentageAdditionForGuardianItem.</summary>
    public virtual int SuccessPercentageAdditionForGuardianItem { get; set; }

    /// <summary>Gets or sets the SuccessPercentageAdditionForLuck.</summary>
    public virtual int SuccessPercentageAdditionForLuck { get; set; }

    /// <summary>Gets or sets the SuccessPercentageAdditionForSocketItem.</summary>
    public virtual int SuccessPercentageAdditionForSocketItem { get; set; }

    /// <summary>Gets or sets the RequiredItems.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingRequiredItem> RequiredItems { get; protected set; } = null!;

    /// <summary>Gets or sets the ResultItems.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCraftingResultItem> ResultItems { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual SimpleCraftingSettings Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new SimpleCraftingSettings();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(SimpleCraftingSettings other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.MaximumSuccessPercent = other.MaximumSuccessPercent;
        this.Money = other.Money;
        this.MoneyPerFinalSuccessPercentage = other.MoneyPerFinalSuccessPercentage;
        this.MultipleAllowed = other.MultipleAllowed;
        this.NpcPriceDivisor = other.NpcPriceDivisor;
        this.ResultItemExcellentOptionChance = other.ResultItemExcellentOptionChance;
        this.ResultItemLuckOptionChance = other.ResultItemLuckOptionChance;
        this.ResultItemMaxExcOptionCount = other.ResultItemMaxExcOptionCount;
        this.ResultItemSelect = other.ResultItemSelect;
        this.ResultItemSkillChance = other.ResultItemSkillChance;
        this.SuccessPercent = other.SuccessPercent;
        this.SuccessPercentageAdditionForAncientItem = other.SuccessPercentageAdditionForAncientItem;
        this.SuccessPercentageAdditionForExcellentItem = other.SuccessPercentageAdditionForExcellentItem;
        this.SuccessPercentageAdditionForGuardianItem = other.SuccessPercentageAdditionForGuardianItem;
        this.SuccessPercentageAdditionForLuck = other.SuccessPercentageAdditionForLuck;
        this.SuccessPercentageAdditionForSocketItem = other.SuccessPercentageAdditionForSocketItem;
        if (this.RequiredItems is not null && other.RequiredItems is not null)
        {
            this.RequiredItems.Clear();
            foreach (var item in other.RequiredItems)
            {
                this.RequiredItems.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.ResultItems is not null && other.ResultItems is not null)
        {
            this.ResultItems.Clear();
            foreach (var item in other.ResultItems)
            {
                this.ResultItems.Add(item.Clone(gameConfiguration));
            }
        }
    }
}
