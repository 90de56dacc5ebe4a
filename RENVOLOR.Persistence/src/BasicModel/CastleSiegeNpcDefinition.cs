/*
 * Serializable NPC definition that stores its monster reference under a Raw property and carries
 * its own Guid Id. Clone builds a new instance of this type, copies the base values and then the
 * Id; Equals and GetHashCode use only the Id.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Json;
using System.Text.Json.Serialization;

namespace RENVOLOR.Persistence.BasicModel;

public class CastleSiegeNpcDefinition : RENVOLOR.DataModel.Configuration.CastleSiegeNpcDefinition, IIdentifiable, IConvertibleTo<CastleSiegeNpcDefinition>
{
    [JsonPropertyName("monsterDefinition")]
    public MonsterDefinition? RawMonsterDefinition
    {
        // The as-cast yields null when the base holds a monster definition of another type, so it
        // is then serialized as null.
        get => base.MonsterDefinition as MonsterDefinition;
        set => base.MonsterDefinition = value;
    }

    [JsonIgnore]
    public override RENVOLOR.DataModel.Configuration.MonsterDefinition? MonsterDefinition
    {
        get => base.MonsterDefinition;
        set => base.MonsterDefinition = value;
    }

    public Guid Id { get; set; }

    public override RENVOLOR.DataModel.Configuration.CastleSiegeNpcDefinition Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        CastleSiegeNpcDefinition clone = new CastleSiegeNpcDefinition();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    public override void AssignValuesOf(RENVOLOR.DataModel.Configuration.CastleSiegeNpcDefinition other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        // Set after the base copy, from other.GetId().
        this.Id = other.GetId();
    }

    public override bool Equals(object? obj)
    {
        // Any IIdentifiable with a matching Id counts as equal.
        return obj is IIdentifiable identifiable ? (identifiable.Id == this.Id) : base.Equals(obj);
    }

    public override int GetHashCode() => this.Id.GetHashCode();

    public CastleSiegeNpcDefinition Convert() => this;
}
