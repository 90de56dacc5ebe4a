namespace RENVOLOR.DataModel.Configuration;

/// <summary>
/// The persisted GameConfiguration.
/// </summary>
public partial class GameConfiguration
{
    /// <summary>Gets or sets the AncientDropLevelBonus.</summary>
    public byte AncientDropLevelBonus { get; set; }

    /// <summary>Gets or sets the AreaSkillHitsPlayer.</summary>
    public bool AreaSkillHitsPlayer { get; set; }

    /// <summary>Gets or sets the CharacterNameRegex.</summary>
    public string CharacterNameRegex { get; set; } = string.Empty;

    /// <summary>Gets or sets the ClampMoneyOnPickup.</summary>
    public bool ClampMoneyOnPickup { get; set; }

    /// <summary>Gets or sets the DamagePerOneItemDurability.</summary>
    public double DamagePerOneItemDurability { get; set; }

    /// <summary>Gets or sets the DamagePerOnePetDurability.</summary>
    public double DamagePerOnePetDurability { get; set; }

    /// <summary>Gets or sets the ExcellentDropLevelBonus.</summary>
    public byte ExcellentDropLevelBonus { get; set; }

    /// <summary>Gets or sets the ExcellentItemDropLevelDelta.</summary>
    public byte ExcellentItemDropLevelDelta { get; set; }

    /// <summary>Gets or sets the ExperienceFormula.</summary>
    public string ExperienceFormula { get; set; } = string.Empty;

    /// <summary>Gets or sets the ExperienceRate.</summary>
    public float ExperienceRate { get; set; }

    /// <summary>Gets or sets the HitsPerOneItemDurability.</summary>
    public double HitsPerOneItemDurability { get; set; }

    /// <summary>Gets or sets the InfoRange.</summary>
    public byte InfoRange { get; set; }

    /// <summary>Gets or sets the ItemDropDuration.</summary>
    public TimeSpan ItemDropDuration { get; set; }

    /// <summary>Gets or sets the LetterSendPrice.</summary>
    public int LetterSendPrice { get; set; }

    /// <summary>Gets or sets the MasterExperienceFormula.</summary>
    public string MasterExperienceFormula { get; set; } = string.Empty;

    /// <summary>Gets or sets the MasterExperienceRate.</summary>
    public float MasterExperienceRate { get; set; }

    /// <summary>Gets or sets the MaximumCharactersPerAccount.</summary>
    public byte MaximumCharactersPerAccount { get; set; }

    /// <summary>Gets or sets the MaximumInventoryMoney.</summary>
    public int MaximumInventoryMoney { get; set; }

    /// <summary>Gets or sets the MaximumItemOptionLevelDrop.</summary>
    public byte MaximumItemOptionLevelDrop { get; set; }

    /// <summary>Gets or sets the MaximumLetters.</summary>
    public int MaximumLetters { get; set; }

    /// <summary>Gets or sets the MaximumLevel.</summary>
    public short MaximumLevel { get; set; }

    /// <summary>Gets or sets the MaximumMasterLevel.</summary>
    public short MaximumMasterLevel { get; set; }

    /// <summary>Gets or sets the MaximumPartySize.</summary>
    public byte MaximumPartySize { get; set; }

    /// <summary>Gets or sets the MaximumPasswordLength.</summary>
    public int MaximumPasswordLength { get; set; }

    /// <summary>Gets or sets the MaximumVaultMoney.</summary>
    public int MaximumVaultMoney { get; set; }

    /// <summary>Gets or sets the MinimumMonsterLevelForMasterExperience.</summary>
    public byte MinimumMonsterLevelForMasterExperience { get; set; }

    /// <summary>Gets or sets the MoneyDropDuration.</summary>
    public TimeSpan MoneyDropDuration { get; set; }

    /// <summary>Gets or sets the PreventExperienceOverflow.</summary>
    public bool PreventExperienceOverflow { get; set; }

    /// <summary>Gets or sets the RecoveryInterval.</summary>
    public int RecoveryInterval { get; set; }

    /// <summary>Gets or sets the ShouldDropMoney.</summary>
    public bool ShouldDropMoney { get; set; }

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual GameConfiguration Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new GameConfiguration();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(GameConfiguration other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.AncientDropLevelBonus = other.AncientDropLevelBonus;
        this.AreaSkillHitsPlayer = other.AreaSkillHitsPlayer;
        this.CharacterNameRegex = other.CharacterNameRegex;
        this.ClampMoneyOnPickup = other.ClampMoneyOnPickup;
        this.DamagePerOneItemDurability = other.DamagePerOneItemDurability;
        this.DamagePerOnePetDurability = other.DamagePerOnePetDurability;
        this.ExcellentDropLevelBonus = other.ExcellentDropLevelBonus;
        this.ExcellentItemDropLevelDelta = other.ExcellentItemDropLevelDelta;
        this.ExperienceFormula = other.ExperienceFormula;
        this.ExperienceRate = other.ExperienceRate;
        this.HitsPerOneItemDurability = other.HitsPerOneItemDurability;
        this.InfoRange = other.InfoRange;
        this.ItemDropDuration = other.ItemDropDuration;
        this.LetterSendPrice = other.LetterSendPrice;
        this.MasterExperienceFormula = other.MasterExperienceFormula;
        this.MasterExperienceRate = other.MasterExperienceRate;
        this.MaximumCharactersPerAccount = other.MaximumCharactersPerAccount;
        this.MaximumInventoryMoney = other.MaximumInventoryMoney;
        this.MaximumItemOptionLevelDrop = other.MaximumItemOptionLevelDrop;
        this.MaximumLetters = other.MaximumLetters;
        this.MaximumLevel = other.MaximumLevel;
        this.MaximumMasterLevel = other.MaximumMasterLevel;
        this.MaximumPartySize = other.MaximumPartySize;
        this.MaximumPasswordLength = other.MaximumPasswordLength;
        this.MaximumVaultMoney = other.MaximumVaultMoney;
        this.MinimumMonsterLevelForMasterExperience = other.MinimumMonsterLevelForMasterExperience;
        this.MoneyDropDuration = other.MoneyDropDuration;
        this.PreventExperienceOverflow = other.PreventExperienceOverflow;
        this.RecoveryInterval = other.RecoveryInterval;
        this.ShouldDropMoney = other.ShouldDropMoney;
    }
}
