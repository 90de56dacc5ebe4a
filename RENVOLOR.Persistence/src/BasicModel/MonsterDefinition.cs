/*
 * Wraps the data-model monster definition in a type that can be written as JSON and adds a Guid
 * identity. It covers two single references, the attack skill and the merchant store, and five
 * collections: attributes, buffs, drop item groups, item craftings and quests. Each reference is
 * written through a raw property typed as a basic-model class, and the inherited property is
 * hidden from JSON. Each collection is stored in a get-only raw list that the serializer fills.
 * The model-facing property wraps that list in an adapter the first time it is read, so both views
 * work on the same items. Clone, id-based equality and Convert follow the same pattern as the
 * other basic-model types.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.MonsterDefinition"/> which is serialized as JSON with resolved references.
/// </summary>
public class MonsterDefinition : global::RENVOLOR.DataModel.Configuration.MonsterDefinition, IIdentifiable, IConvertibleTo<MonsterDefinition>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="AttackSkill"/> as its basic model.</summary>
    [JsonPropertyName("attackSkill")]
    public Skill? RawAttackSkill
    {
        // A skill that is some other implementation of the model Skill type reads as null here, so
        // it is left out of the JSON.
        get => this.AttackSkill as Skill;
        set => this.AttackSkill = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Skill? AttackSkill
    {
        // This property is marked JsonIgnore so the attack skill appears once, under
        // "attackSkill", through the raw property.
        get => base.AttackSkill;
        set => base.AttackSkill = value;
    }

    /// <summary>Gets or sets <see cref="MerchantStore"/> as its basic model.</summary>
    [JsonPropertyName("merchantStore")]
    public ItemStorage? RawMerchantStore
    {
        get => this.MerchantStore as ItemStorage;
        // The `value!` operator only silences the nullable warning. A null read from JSON still
        // clears the merchant store reference.
        set => this.MerchantStore = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Entities.ItemStorage? MerchantStore
    {
        get => base.MerchantStore;
        set => base.MerchantStore = value;
    }

    /// <summary>Gets the serialized items of <see cref="Attributes"/>.</summary>
    [JsonPropertyName("attributes")]
    public ICollection<MonsterAttribute> RawAttributes { get; } = new List<MonsterAttribute>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.MonsterAttribute> Attributes
    {
        // On first access this builds an adapter over RawAttributes and stores it in the base
        // property, so later reads reuse it. The model-typed collection is then a view on the list
        // the serializer reads and writes.
        get => base.Attributes ?? (base.Attributes = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.MonsterAttribute, MonsterAttribute>(this.RawAttributes));
        protected set
        {
            // Contents are replaced through the adapter rather than by swapping the list, because
            // RawAttributes is get-only and stays the serialized store. For example, assigning
            // three attributes leaves RawAttributes holding exactly those three.
            this.Attributes.Clear();
            foreach (var item in value)
            {
                this.Attributes.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="Buffs"/>.</summary>
    [JsonPropertyName("buffs")]
    public ICollection<Buff> RawBuffs { get; } = new List<Buff>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Buff> Buffs
    {
        // Builds the same kind of cached adapter as Attributes, here backed by RawBuffs.
        get => base.Buffs ?? (base.Buffs = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Buff, Buff>(this.RawBuffs));
        protected set
        {
            this.Buffs.Clear();
            foreach (var item in value)
            {
                this.Buffs.Add(item);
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
        // Builds a cached adapter over RawDropItemGroups, so drop groups added through the model
        // property are the ones serialized.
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

    /// <summary>Gets the serialized items of <see cref="ItemCraftings"/>.</summary>
    [JsonPropertyName("itemCraftings")]
    public ICollection<ItemCrafting> RawItemCraftings { get; } = new List<ItemCrafting>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCrafting> ItemCraftings
    {
        // The model element type comes from the ItemCrafting namespace, and the adapter pairs it
        // with this namespace's ItemCrafting stored in RawItemCraftings.
        get => base.ItemCraftings ?? (base.ItemCraftings = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.ItemCrafting.ItemCrafting, ItemCrafting>(this.RawItemCraftings));
        protected set
        {
            this.ItemCraftings.Clear();
            foreach (var item in value)
            {
                this.ItemCraftings.Add(item);
            }
        }
    }

    /// <summary>Gets the serialized items of <see cref="Quests"/>.</summary>
    [JsonPropertyName("quests")]
    public ICollection<QuestDefinition> RawQuests { get; } = new List<QuestDefinition>();

    /// <inheritdoc />
    [JsonIgnore]
    public override ICollection<global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition> Quests
    {
        // Builds a cached adapter over RawQuests. Because it is stored in the base property, only
        // one adapter instance ever serves this collection.
        get => base.Quests ?? (base.Quests = new CollectionAdapter<global::RENVOLOR.DataModel.Configuration.Quests.QuestDefinition, QuestDefinition>(this.RawQuests));
        protected set
        {
            this.Quests.Clear();
            foreach (var item in value)
            {
                this.Quests.Add(item);
            }
        }
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.MonsterDefinition Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // The clone is created as the basic-model type, so its collections get their own raw lists
        // before AssignValuesOf fills them.
        var clone = new MonsterDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.MonsterDefinition other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // The id is set after the base copy, so the clone carries the source's identity and
        // compares equal to it.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Two instances with the same Id are equal even if their names or collections differ.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // The hash uses only Id, matching Equals. Id should stay unchanged while the instance is a
        // key in a hashed collection.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public MonsterDefinition Convert()
    {
        // The object is already the basic-model type, so IConvertibleTo needs no copy and callers
        // get this same object.
        return this;
    }
}
