using RENVOLOR.DataModel.Composition;
using RENVOLOR.Interfaces;

namespace RENVOLOR.DataModel.Configuration.Items;

/// <summary>
/// The persisted ItemDefinition.
/// </summary>
public partial class ItemDefinition
{
    /// <summary>Gets or sets the ConsumeEffect.</summary>
    public virtual RENVOLOR.DataModel.Configuration.MagicEffectDefinition? ConsumeEffect { get; set; }

    /// <summary>Gets or sets the DropLevel.</summary>
    public virtual byte DropLevel { get; set; }

    /// <summary>Gets or sets the DropsFromMonsters.</summary>
    public virtual bool DropsFromMonsters { get; set; }

    /// <summary>Gets or sets the Durability.</summary>
    public virtual byte Durability { get; set; }

    /// <summary>Gets or sets the ExcellentBonus.</summary>
    public virtual byte ExcellentBonus { get; set; }

    /// <summary>Gets or sets the ExcellentRaisesLevel.</summary>
    public virtual bool ExcellentRaisesLevel { get; set; }

    /// <summary>Gets or sets the Group.</summary>
    public virtual byte Group { get; set; }

    /// <summary>Gets or sets the Height.</summary>
    public virtual byte Height { get; set; }

    /// <summary>Gets or sets the IntroducedIn.</summary>
    public virtual RENVOLOR.DataModel.Configuration.GameVersion IntroducedIn { get; set; }

    /// <summary>Gets or sets the IsActive.</summary>
    public virtual bool IsActive { get; set; }

    /// <summary>Gets or sets the IsAmmunition.</summary>
    public virtual bool IsAmmunition { get; set; }

    /// <summary>Gets or sets the IsBoundToCharacter.</summary>
    public virtual bool IsBoundToCharacter { get; set; }

    /// <summary>Gets or sets the IsDroppable.</summary>
    public virtual bool IsDroppable { get; set; }

    /// <summary>Gets or sets the IsPersonalStoreSellable.</summary>
    public virtual bool IsPersonalStoreSellable { get; set; }

    /// <summary>Gets or sets the IsQuestItem.</summary>
    public virtual bool IsQuestItem { get; set; }

    /// <summary>Gets or sets the IsRepairable.</summary>
    public virtual bool IsRepairable { get; set; }

    /// <summary>Gets or sets the IsSellableToNpc.</summary>
    public virtual bool IsSellableToNpc { get; set; }

    /// <summary>Gets or sets the IsStorable.</summary>
    public virtual bool IsStorable { get; set; }

    /// <summary>Gets or sets the IsTradable.</summary>
    public virtual bool IsTradable { get; set; }

    /// <summary>Gets or sets the ItemSlot.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemSlotType? ItemSlot { get; set; }

    /// <summary>Gets or sets the MaximumDropLevel.</summary>
    public virtual byte? MaximumDropLevel { get; set; }

    /// <summary>Gets or sets the MaximumItemLevel.</summary>
    public virtual byte MaximumItemLevel { get; set; }

    /// <summary>Gets or sets the MaximumSockets.</summary>
    public virtual int MaximumSockets { get; set; }

    /// <summary>Gets or sets the Name.</summary>
    public virtual LocalizedString Name { get; set; }

    /// <summary>Gets or sets the Number.</summary>
    public virtual short Number { get; set; }

    /// <summary>Gets or sets the PetExperienceFormula.</summary>
    public virtual string PetExperienceFormula { get; set; } = string.Empty;

    /// <summary>Gets or sets the PriceDefinition.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemPriceDefinition? PriceDefinition { get; set; }

    /// <summary>Gets or sets the Skill.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Skill? Skill { get; set; }

    /// <summary>Gets or sets the StatProfile.</summary>
    public virtual RENVOLOR.DataModel.Configuration.Items.ItemStatProfile? StatProfile { get; set; }

    /// <summary>Gets or sets the StorageLimitPerCharacter.</summary>
    public virtual int StorageLimitPerCharacter { get; set; }

    /// <summary>Gets or sets the Value.</summary>
    public virtual int Value { get; set; }

    /// <summary>Gets or sets the Width.</summary>
    public virtual byte Width { get; set; }

    /// <summary>Gets or sets the BasePowerUpAttributes.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemBasePowerUpDefinition> BasePowerUpAttributes { get; protected set; } = null!;

    /// <summary>Gets or sets the DropItems.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.ItemDropItemGroup> DropItems { get; protected set; } = null!;

    /// <summary>Gets or sets the PossibleItemOptions.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemOptionDefinition> PossibleItemOptions { get; protected set; } = null!;

    /// <summary>Gets or sets the PossibleItemSetGroups.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.ItemSetGroup> PossibleItemSetGroups { get; protected set; } = null!;

    /// <summary>Gets or sets the QualifiedCharacters.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.CharacterClass> QualifiedCharacters { get; protected set; } = null!;

    /// <summary>Gets or sets the Requirements.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Configuration.Items.AttributeRequirement> Requirements { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual ItemDefinition Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new ItemDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(ItemDefinition other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.ConsumeEffect = other.ConsumeEffect;
        this.DropLevel = other.DropLevel;
        this.DropsFromMonsters = other.DropsFromMonsters;
        this.Durability = other.Durability;
        this.ExcellentBonus = other.ExcellentBonus;
        this.ExcellentRaisesLevel = other.ExcellentRaisesLevel;
        this.Group = other.Group;
        this.Height = other.Height;
        this.IntroducedIn = other.IntroducedIn;
        this.IsActive = other.IsActive;
        this.IsAmmunition = other.IsAmmunition;
        this.IsBoundToCharacter = other.IsBoundToCharacter;
        this.IsDroppable = other.IsDroppable;
        this.IsPersonalStoreSellable = other.IsPersonalStoreSellable;
        this.IsQuestItem = other.IsQuestItem;
        this.IsRepairable = other.IsRepairable;
        this.IsSellableToNpc = other.IsSellableToNpc;
        this.IsStorable = other.IsStorable;
        this.IsTradable = other.IsTradable;
        this.ItemSlot = other.ItemSlot;
        this.MaximumDropLevel = other.MaximumDropLevel;
        this.MaximumItemLevel = other.MaximumItemLevel;
        this.MaximumSockets = other.MaximumSockets;
        this.Name = other.Name;
        this.Number = other.Number;
        this.PetExperienceFormula = other.PetExperienceFormula;
        this.PriceDefinition = other.PriceDefinition;
        this.Skill = other.Skill;
        this.StatProfile = other.StatProfile;
        this.StorageLimitPerCharacter = other.StorageLimitPerCharacter;
        this.Value = other.Value;
        this.Width = other.Width;
        if (this.BasePowerUpAttributes is not null && other.BasePowerUpAttributes is not null)
        {
            this.BasePowerUpAttributes.Clear();
            foreach (var item in other.BasePowerUpAttributes)
            {
                this.BasePowerUpAttributes.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.DropItems is not null && other.DropItems is not null)
        {
            this.DropItems.Clear();
            foreach (var item in other.DropItems)
            {
                this.DropItems.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.PossibleItemOptions is not null && other.PossibleItemOptions is not null)
        {
            this.PossibleItemOptions.Clear();
            foreach (var item in other.PossibleItemOptions)
            {
                this.PossibleItemOptions.Add(item);
            }
        }

        if (this.PossibleItemSetGroups is not null && other.PossibleItemSetGroups is not null)
        {
            this.PossibleItemSetGroups.Clear();
            foreach (var item in other.PossibleItemSetGroups)
            {
                this.PossibleItemSetGroups.Add(item);
            }
        }

        if (this.QualifiedCharacters is not null && other.QualifiedCharacters is not null)
        {
            this.QualifiedCharacters.Clear();
            foreach (var item in other.QualifiedCharacters)
            {
                this.QualifiedCharacters.Add(item);
            }
        }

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
