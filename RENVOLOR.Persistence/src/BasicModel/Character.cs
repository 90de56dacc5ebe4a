/*
 * Persistence form of a character, shaped so that JSON holds only types from this namespace. Each
 * single reference is exposed twice: a Raw property that is serialized, and an override of the
 * base property that JSON ignores, both reading and writing the same base value. Each collection
 * is stored in a Raw list, and the base-typed override lazily wraps that list in a
 * CollectionAdapter, so both properties share one list. Cloning, equality and hashing all go
 * through Id, which AssignValuesOf copies from the source.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Entities.Character"/> which is serialized as JSON with resolved references.
/// </summary>
public class Character : global::RENVOLOR.DataModel.Entities.Character, IIdentifiable, IConvertibleTo<Character>
{
    /// <summary>Gets or sets <see cref="CharacterClass"/> as its basic model.</summary>
    [JsonPropertyName("characterClass")]
    public CharacterClass? RawCharacterClass
    {
        // When CharacterClass holds a class that is not this namespace's CharacterClass, the cast
        // yields null, so that class is not written under "characterClass".
        get => this.CharacterClass as CharacterClass;
        // The null-forgiving operator only silences the nullable warning; a null read from JSON is
        // passed on unchanged.
        set => this.CharacterClass = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.CharacterClass? CharacterClass
    {
        get => base.CharacterClass;
        set => base.CharacterClass = value;
    }

    /// <summary>Gets or sets <see cref="CurrentMap"/> as its basic model.</summary>
    [JsonPropertyName("currentMap")]
    public GameMapDefinition? RawCurrentMap
    {
        get => this.CurrentMap as GameMapDefinition;
        set => this.CurrentMap = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.GameMapDefinition? CurrentMap
    {
        get => base.CurrentMap;
        set => base.CurrentMap = value;
    }

    /// <summary>Gets or sets <see cref="Inventory"/> as its basic model.</summary>
    [JsonPropertyName("inventory")]
    public ItemStorage? RawInventory
    {
        // The same cast rule applies here: an inventory of another ItemStorage type reads as null.
        get => this.Inventory as ItemStorage;
        set => this.Inventory = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Entities.ItemStorage? Inventory
    {
        get => base.Inventory;
        set => base.Inventory = value;
    }

    /// <summary>Gets the serialized items of <see cref="Attributes"/>.</summary>
    [JsonPropertyName("attributes")]
    public ICollection<StatAttribute> RawAttributes { get; } = new List<StatAttribute>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.AttributeSystem.StatAttribute> Attributes
    {
        // The first read creates the adapter over RawAttributes and stores it in the base
        // property, and later reads reuse it, so both views share one list.
        get => base.Attributes ?? (base.Attributes = new CollectionAdapter<global::RENVOLOR.AttributeSystem.StatAttribute, StatAttribute>(this.RawAttributes));
        // The setter copies items instead of replacing the collection, which keeps RawAttributes
        // as the serialized store.
        protected set
        {
            // Reading Attributes here creates the adapter if none exists yet, so Clear empties
            // RawAttributes itself.
            this.Attributes.Clear();
            foreach (var item in value)
            {
                this.Attributes.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="DropItemGroups"/>.</summary>
    [JsonPropertyName("dropItemGroups")]
    public ICollection<DropItemGroup> RawDropItemGroups { get; } = new List<DropItemGroup>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.DropItemGroup> DropItemGroups
    {
        // Follows the same pattern as Attributes: drop item groups live in RawDropItemGroups, and
        // this adapter is built on first access.
        get => base.DropItemGroups ?? (base.DropItemGroups = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.DropItemGroup, DropItemGroup>(this.RawDropItemGroups));
        protected set
        {
            this.DropItemGroups.Clear();
            foreach (var item in value)
            {
                this.DropItemGroups.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="LearnedSkills"/>.</summary>
    [JsonPropertyName("learnedSkills")]
    public ICollection<SkillEntry> RawLearnedSkills { get; } = new List<SkillEntry>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Entities.SkillEntry> LearnedSkills
    {
        // The adapter wraps RawLearnedSkills, which is what JSON writes under "learnedSkills".
        get => base.LearnedSkills ?? (base.LearnedSkills = new CollectionAdapter<global::RENVOLOR.DataModel.Entities.SkillEntry, SkillEntry>(this.RawLearnedSkills));
        protected set
        {
            this.LearnedSkills.Clear();
            foreach (var item in value)
            {
                this.LearnedSkills.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="Letters"/>.</summary>
    [JsonPropertyName("letters")]
    public ICollection<LetterHeader> RawLetters { get; } = new List<LetterHeader>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.Interfaces.LetterHeader> Letters
    {
        get => base.Letters ?? (base.Letters = new CollectionAdapter<global::RENVOLOR.Interfaces.LetterHeader, LetterHeader>(this.RawLetters));
        protected set
        {
            this.Letters.Clear();
            foreach (var item in value)
            {
                this.Letters.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="QuestStates"/>.</summary>
    [JsonPropertyName("questStates")]
    public ICollection<CharacterQuestState> RawQuestStates { get; } = new List<CharacterQuestState>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Entities.CharacterQuestState> QuestStates
    {
        get => base.QuestStates ?? (base.QuestStates = new CollectionAdapter<global::RENVOLOR.DataModel.Entities.CharacterQuestState, CharacterQuestState>(this.RawQuestStates));
        protected set
        {
            this.QuestStates.Clear();
            foreach (var item in value)
            {
                this.QuestStates.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Entities.Character Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new Character();
        // AssignValuesOf copies the base values and the identifier, so the returned clone equals
        // this character.
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Entities.Character other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // Id is set after the base copy, so the final Id is the source's identifier as GetId
        // reports it.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Equality is by Id against any IIdentifiable; only non-identifiable objects use base
        // equality.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // The hash tracks Id, so changing Id while the character is a dictionary key or set member
        // loses the entry.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public Character Convert()
    {
        // Returns this instance itself, not a copy, because it already is the persistence type.
        return this;
    }
}
