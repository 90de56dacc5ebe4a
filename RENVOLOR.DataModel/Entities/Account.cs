using RENVOLOR.DataModel.Composition;

namespace RENVOLOR.DataModel.Entities;

/// <summary>
/// The persisted Account.
/// </summary>
public partial class Account
{
    /// <summary>Gets or sets the ChatBanUntil.</summary>
    public virtual DateTime? ChatBanUntil { get; set; }

    /// <summary>Gets or sets the EMail.</summary>
    public virtual string EMail { get; set; } = string.Empty;

    /// <summary>Gets or sets the GoblinPoints.</summary>
    public virtual int GoblinPoints { get; set; }

    /// <summary>Gets or sets the IsBot.</summary>
    public virtual bool IsBot { get; set; }

    /// <summary>Gets or sets the IsNetworkObservationActive.</summary>
    public virtual bool IsNetworkObservationActive { get; set; }

    /// <summary>Gets or sets the IsTemplate.</summary>
    public virtual bool IsTemplate { get; set; }

    /// <summary>Gets or sets the IsVaultExtended.</summary>
    public virtual bool IsVaultExtended { get; set; }

    /// <summary>Gets or sets the LanguageIsoCode.</summary>
    public virtual string LanguageIsoCode { get; set; } = string.Empty;

    /// <summary>Gets or sets the LoginName.</summary>
    public virtual string LoginName { get; set; } = string.Empty;

    /// <summary>Gets or sets the PasswordHash.</summary>
    public virtual string PasswordHash { get; set; } = string.Empty;

    /// <summary>Gets or sets the RegistrationDate.</summary>
    public virtual DateTime RegistrationDate { get; set; }

    /// <summary>Gets or sets the SecurityCode.</summary>
    public virtual string SecurityCode { get; set; } = string.Empty;

    /// <summary>Gets or sets the State.</summary>
    public virtual RENVOLOR.DataModel.Entities.AccountState State { get; set; }

    /// <summary>Gets or sets the TimeZone.</summary>
    public virtual short TimeZone { get; set; }

    /// <summary>Gets or sets the Vault.</summary>
    [MemberOfAggregate]
    public virtual RENVOLOR.DataModel.Entities.ItemStorage? Vault { get; set; }

    /// <summary>Gets or sets the VaultPassword.</summary>
    public virtual string VaultPassword { get; set; } = string.Empty;

    /// <summary>Gets or sets the WCoinC.</summary>
    public virtual int WCoinC { get; set; }

    /// <summary>Gets or sets the WCoinP.</summary>
    public virtual int WCoinP { get; set; }

    /// <summary>Gets or sets the AttributeGrants.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Entities.AccountAttributeGrant> AttributeGrants { get; protected set; } = null!;

    /// <summary>Gets or sets the Attributes.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.AttributeSystem.StatAttribute> Attributes { get; protected set; } = null!;

    /// <summary>Gets or sets the Characters.</summary>
    [MemberOfAggregate]
    public virtual ICollection<RENVOLOR.DataModel.Entities.Character> Characters { get; protected set; } = null!;

    /// <summary>Gets or sets the UnlockedCharacterClasses.</summary>
    public virtual ICollection<RENVOLOR.DataModel.Configuration.CharacterClass> UnlockedCharacterClasses { get; protected set; } = null!;

    /// <summary>
    /// Creates a copy of this object for the given game configuration.
    /// </summary>
    public virtual Account Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new Account();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <summary>
    /// Assigns the values of another object to this one.
    /// </summary>
    public virtual void AssignValuesOf(Account other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        this.ChatBanUntil = other.ChatBanUntil;
        this.EMail = other.EMail;
        this.GoblinPoints = other.GoblinPoints;
        this.IsBot = other.IsBot;
        this.IsNetworkObservationActive = other.IsNetworkObservationActive;
        this.IsTemplate = other.IsTemplate;
        this.IsVaultExtended = other.IsVaultExtended;
        this.LanguageIsoCode = other.LanguageIsoCode;
        this.LoginName = other.LoginName;
        this.PasswordHash = other.PasswordHash;
        this.RegistrationDate = other.RegistrationDate;
        this.SecurityCode = other.SecurityCode;
        this.State = other.State;
        this.TimeZone = other.TimeZone;
        this.Vault = other.Vault;
        this.VaultPassword = other.VaultPassword;
        this.WCoinC = other.WCoinC;
        this.WCoinP = other.WCoinP;
        if (this.AttributeGrants is not null && other.AttributeGrants is not null)
        {
            this.AttributeGrants.Clear();
            foreach (var item in other.AttributeGrants)
            {
                this.AttributeGrants.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.Attributes is not null && other.Attributes is not null)
        {
            this.Attributes.Clear();
            foreach (var item in other.Attributes)
            {
                this.Attributes.Add(item);
            }
        }

        if (this.Characters is not null && other.Characters is not null)
        {
            this.Characters.Clear();
            foreach (var item in other.Characters)
            {
                this.Characters.Add(item.Clone(gameConfiguration));
            }
        }

        if (this.UnlockedCharacterClasses is not null && other.UnlockedCharacterClasses is not null)
        {
            this.UnlockedCharacterClasses.Clear();
            foreach (var item in other.UnlockedCharacterClasses)
            {
                this.UnlockedCharacterClasses.Add(item);
            }
        }
    }
}
