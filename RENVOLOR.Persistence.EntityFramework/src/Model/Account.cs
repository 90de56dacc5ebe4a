namespace RENVOLOR.Persistence.EntityFramework.Model;

using System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// EF entity of <see cref="RENVOLOR.DataModel.Entities.Account"/> in the "data" schema. The references and collections of
/// the data-model base are backed by the mapped "Raw" (and "Joined") members of this type.
/// </summary>
[Table(nameof(Account), Schema = "data")]
internal partial class Account : RENVOLOR.DataModel.Entities.Account, IIdentifiable
{
    /// <summary>Gets or sets the identifier.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets the mapped collection behind <see cref="AttributeGrants"/>.</summary>
    public ICollection<AccountAttributeGrant> RawAttributeGrants { get; } = new List<AccountAttributeGrant>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Entities.AccountAttributeGrant> AttributeGrants => base.AttributeGrants ??= new CollectionAdapter<RENVOLOR.DataModel.Entities.AccountAttributeGrant, AccountAttributeGrant>(this.RawAttributeGrants);

    /// <summary>Gets the mapped collection behind <see cref="Attributes"/>.</summary>
    public ICollection<StatAttribute> RawAttributes { get; } = new List<StatAttribute>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.AttributeSystem.StatAttribute> Attributes => base.Attributes ??= new CollectionAdapter<RENVOLOR.AttributeSystem.StatAttribute, StatAttribute>(this.RawAttributes);

    /// <summary>Gets the mapped collection behind <see cref="Characters"/>.</summary>
    public ICollection<Character> RawCharacters { get; } = new List<Character>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Entities.Character> Characters => base.Characters ??= new CollectionAdapter<RENVOLOR.DataModel.Entities.Character, Character>(this.RawCharacters);

    /// <summary>Gets the join entries which hold <see cref="UnlockedCharacterClasses"/>.</summary>
    public ICollection<AccountCharacterClass> JoinedUnlockedCharacterClasses { get; } = new List<AccountCharacterClass>();

    /// <inheritdoc />
    [NotMapped]
    public override System.Collections.Generic.ICollection<RENVOLOR.DataModel.Configuration.CharacterClass> UnlockedCharacterClasses => base.UnlockedCharacterClasses ??= new ManyToManyCollectionAdapter<RENVOLOR.DataModel.Configuration.CharacterClass, AccountCharacterClass>(this.JoinedUnlockedCharacterClasses, joinEntity => joinEntity.CharacterClass, entity => new AccountCharacterClass { Account = this, AccountId = this.Id, CharacterClass = (CharacterClass)entity, CharacterClassId = ((CharacterClass)entity).Id });

    /// <summary>Gets or sets the key of <see cref="Vault"/>.</summary>
    public Guid? VaultId { get; set; }

    /// <summary>Gets or sets the mapped reference behind <see cref="Vault"/>.</summary>
    [ForeignKey(nameof(VaultId))]
    public ItemStorage? RawVault
    {
        get => base.Vault as ItemStorage;
        set => base.Vault = value!;
    }

    /// <inheritdoc />
    [NotMapped]
    public override RENVOLOR.DataModel.Entities.ItemStorage? Vault
    {
        get => base.Vault;
        set
        {
            base.Vault = value;
            this.VaultId = this.RawVault?.Id;
        }
    }

    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);

    /// <inheritdoc />
    public override int GetHashCode() => this.Id.GetHashCode();
}
