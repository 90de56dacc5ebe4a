/*
 * Lets the monster kill requirement be serialized as JSON. The monster reference is exposed
 * through a raw property that is typed to the persistence class, and the inherited property is
 * hidden from the serializer. Both properties share one value. Clone copies values into a new
 * instance through AssignValuesOf, and identity comes from Id.
 */
namespace RENVOLOR.Persistence.BasicModel;

using System.Text.Json.Serialization;
using RENVOLOR.Persistence.Json;

/// <summary>
/// The basic model of <see cref="RENVOLOR.DataModel.Configuration.Quests.QuestMonsterKillRequirement"/> which is serialized as JSON with resolved references.
/// </summary>
public class QuestMonsterKillRequirement : global::RENVOLOR.DataModel.Configuration.Quests.QuestMonsterKillRequirement, IIdentifiable, IConvertibleTo<QuestMonsterKillRequirement>
{
    /// <inheritdoc />
    public Guid Id { get; set; }

    /// <summary>Gets or sets <see cref="Monster"/> as its basic model.</summary>
    [JsonPropertyName("monster")]
    public MonsterDefinition? RawMonster
    {
        // Gives null if the stored monster is not the persistence MonsterDefinition, even when the
        // base property is set.
        get => this.Monster as MonsterDefinition;
        set => this.Monster = value!;
    }

    /// <inheritdoc />
    [JsonIgnore]
    public override global::RENVOLOR.DataModel.Configuration.MonsterDefinition? Monster
    {
        get => base.Monster;
        set => base.Monster = value;
    }

    /// <inheritdoc />
    public override global::RENVOLOR.DataModel.Configuration.Quests.QuestMonsterKillRequirement Clone(global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var clone = new QuestMonsterKillRequirement();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    /// <inheritdoc />
    public override void AssignValuesOf(global::RENVOLOR.DataModel.Configuration.Quests.QuestMonsterKillRequirement other, global::RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // The base values are copied first and Id afterwards, so the target ends up with the
        // identifier that GetId returns for the source.
        base.AssignValuesOf(other, gameConfiguration);
        this.Id = other.GetId();
    }

    /// <inheritdoc />
    public override bool Equals(object? obj)
    {
        // Two objects with equal Id are equal whatever their concrete types; only objects that are
        // not IIdentifiable use the base comparison.
        return obj is IIdentifiable identifiable ? identifiable.Id == this.Id : base.Equals(obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
        return this.Id.GetHashCode();
    }

    /// <summary>Returns the same instance.</summary>
    public QuestMonsterKillRequirement Convert()
    {
        // Returns the same reference with no copy, because this type already is the persistence
        // form.
        return this;
    }
}
