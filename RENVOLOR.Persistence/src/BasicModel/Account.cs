/*
 * Account adds JSON-facing Raw members to the data model's Account. Each reference or collection
 * of the data model is hidden from JSON by JsonIgnore and exposed again under a JSON name through
 * a Raw property typed with the basic model. The collection getters build a CollectionAdapter over
 * each Raw list on first access and keep it in the base property, so items added through the data
 * model view land in the list that JSON sees. Clone and AssignValuesOf copy values and the id, and
 * Equals and GetHashCode compare by Id.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Entities.Account"/> which is serialized as JSON with resolved references.
/// </summary>
public class Account : global::RENVOLOR.DataModel.Entities.Account, IIdentifiable, IConvertibleTo<Account>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="Vault"/> as its basic model.</summary>
    [JsonPropertyName("vault")]
    public ItemStorage? RawVault
    {
        // Yields null when Vault holds an ItemStorage that is not the basic model, so only
        // basic-model vaults appear under "vault".
        get => this.Vault as ItemStorage;
        // The ! only suppresses the nullable warning; a null value still clears Vault.
        set => this.Vault = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Entities.ItemStorage? Vault
    {
        get => base.Vault;
        set => base.Vault = value;
    }

    /// <summary>Gets the serialized items of <see cref="AttributeGrants"/>.</summary>
    [JsonPropertyName("attributeGrants")]
    public ICollection<AccountAttributeGrant> RawAttributeGrants { get; } = new List<AccountAttributeGrant>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Entities.AccountAttributeGrant> AttributeGrants
    {
        // The adapter is created on the first read and cached in the base property, so every later
        // read returns the same wrapper over RawAttributeGrants.
        get => base.AttributeGrants ?? (base.AttributeGrants = new CollectionAdapter<global::RENVOLOR.DataModel.Entities.AccountAttributeGrant, AccountAttributeGrant>(this.RawAttributeGrants));
        protected set
        {
            // Items are copied in through the getter instead of replacing the adapter, so they end
            // up in RawAttributeGrants and the JSON list stays the backing store.
            this.AttributeGrants.Clear();
            foreach (var item in value)
            {
                this.AttributeGrants.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="Attributes"/>.</summary>
    [JsonPropertyName("attributes")]
    public ICollection<StatAttribute> RawAttributes { get; } = new List<StatAttribute>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.AttributeSystem.StatAttribute> Attributes
    {
        // Same lazy, cached wrapper as AttributeGrants, here over RawAttributes.
        get => base.Attributes ?? (base.Attributes = new CollectionAdapter<global::RENVOLOR.AttributeSystem.StatAttribute, StatAttribute>(this.RawAttributes));
        protected set
        {
            this.Attributes.Clear();
            foreach (var item in value)
            {
                this.Attributes.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="Characters"/>.</summary>
    [JsonPropertyName("characters")]
    public ICollection<Character> RawCharacters { get; } = new List<Character>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Entities.Character> Characters
    {
        // Same lazy, cached wrapper, here over RawCharacters.
        get => base.Characters ?? (base.Characters = new CollectionAdapter<global::RENVOLOR.DataModel.Entities.Character, Character>(this.RawCharacters));
        protected set
        {
            this.Characters.Clear();
            foreach (var item in value)
            {
                this.Characters.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="UnlockedCharacterClasses"/>.</summary>
    [JsonPropertyName("unlockedCharacterClasses")]
    public ICollection<CharacterClass> RawUnlockedCharacterClasses { get; } = new List<CharacterClass>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.CharacterClass> UnlockedCharacterClasses
    {
        // Same lazy, cached wrapper, here over RawUnlockedCharacterClasses.
        get => base.UnlockedCharacterClasses ?? (base.UnlockedCharacterClasses = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.CharacterClass, CharacterClass>(this.RawUnlockedCharacterClasses));
        protected set
        {
            this.UnlockedCharacterClasses.Clear();
            foreach (var item in value)
            {
                this.UnlockedCharacterClasses.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Entities.Account Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // The copy is created as the basic type, so it keeps the Raw members and their JSON names.
        var clone = new Account();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Entities.Account other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // Runs after the base copy so the Id is taken from the source through GetId instead of
        // keeping the new instance's default.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Any IIdentifiable with the same Id counts as equal, even an object of another type;
        // anything else falls back to base equality.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // The hash comes from Id alone, matching Equals for identifiables; changing Id while the
        // object is held in a hash set or as a dictionary key would make it unfindable there.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public Account Convert()
    {
        // The object already is the basic model, so no conversion work is needed.
        return this;
    }
}
