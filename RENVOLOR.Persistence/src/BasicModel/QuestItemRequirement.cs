/*
 * Lets the quest item requirement of the data model be written to and read from JSON with its
 * references resolved. Each reference has a raw twin that is typed to the persistence class and
 * carries the JSON name, while the inherited property is hidden from the serializer, and both read
 * and write one shared value. Clone makes a new instance and copies into it through
 * AssignValuesOf. Equality and hashing go by Id alone.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.Quests.QuestItemRequirement"/> which is serialized as JSON with resolved references.
/// </summary>
public class QuestItemRequirement : global::RENVOLOR.DataModel.Configuration.Quests.QuestItemRequirement, IIdentifiable, IConvertibleTo<QuestItemRequirement>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="DropItemGroup"/> as its basic model.</summary>
    [JsonPropertyName("dropItemGroup")]
    public DropItemGroup? RawDropItemGroup
    {
        // The as cast gives null when the stored group is another implementation of the base type,
        // so such a group reads as null here.
        get => this.DropItemGroup as DropItemGroup;
        // Writes through the overridden property, so the raw and inherited views always hold the
        // same reference; the null-forgiving operator changes nothing at runtime, so a null value
        // is stored as is.
        set => this.DropItemGroup = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.DropItemGroup? DropItemGroup
    {
        get => base.DropItemGroup;
        set => base.DropItemGroup = value;
    }

    /// <summary>Gets or sets <see cref="Item"/> as its basic model.</summary>
    [JsonPropertyName("item")]
    public ItemDefinition? RawItem
    {
        get => this.Item as ItemDefinition;
        set => this.Item = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.Items.ItemDefinition? Item
    {
        get => base.Item;
        set => base.Item = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.Quests.QuestItemRequirement Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new QuestItemRequirement();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.Quests.QuestItemRequirement other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // Runs after the base copy, so the target takes the identifier that GetId returns for the
        // source instead of keeping its own.
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Any IIdentifiable with the same Id counts as equal, even one of another type; any other
        // object falls back to the base comparison.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        // The hash comes from Id to match Equals, so Id has to stay fixed while the object sits in
        // a hash-based collection.
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public QuestItemRequirement Convert()
    {
        return this;
    }
}
