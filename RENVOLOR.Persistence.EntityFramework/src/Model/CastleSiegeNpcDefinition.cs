/*
 * Maps a castle siege NPC definition to the config schema and links it to a monster definition
 * through a nullable key. The unmapped MonsterDefinition override writes the base value, then
 * refreshes MonsterDefinitionId from the Raw navigation. Clone builds a new persistence instance
 * and fills it through AssignValuesOf.
 */
using RENVOLOR.DataModel.Configuration;
using System.ComponentModel.DataAnnotations.Schema;

namespace RENVOLOR.Persistence.EntityFramework.Model;

[Table(nameof(CastleSiegeNpcDefinition), Schema = "config")]
internal class CastleSiegeNpcDefinition : DataModel.Configuration.CastleSiegeNpcDefinition, IIdentifiable
{
    #region Properties

    public Guid Id { get; set; }

    #endregion
    #region Navigation-Properties

    public Guid? MonsterDefinitionId { get; set; }

    [ForeignKey(nameof(MonsterDefinitionId))]
    public MonsterDefinition? RawMonsterDefinition
    {
        // The as-cast means a monster definition of any other subtype reads as null here.
        get => base.MonsterDefinition as MonsterDefinition;
        // Leaves MonsterDefinitionId unchanged; only the override setter below updates it.
        set => base.MonsterDefinition = value;
    }

    [NotMapped]
    public override DataModel.Configuration.MonsterDefinition? MonsterDefinition
    {
        get => base.MonsterDefinition;
        set
        {
            base.MonsterDefinition = value;
            // Example: assigning a persistence MonsterDefinition with Id g stores g. Assigning
            // null or another subtype stores null.
            MonsterDefinitionId = RawMonsterDefinition?.Id;
        }
    }

    #endregion

    #region Object-implementations

    /// <summary>
    /// Any IIdentifiable with the same Id counts as equal, whatever its type.
    /// </summary>
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == Id : base.Equals(obj);

    public override int GetHashCode() => Id.GetHashCode();

    #endregion
    #region ICloneable<CastleSiegeNpcDefinition>-implementations

    public override DataModel.Configuration.CastleSiegeNpcDefinition Clone(DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        var result = new CastleSiegeNpcDefinition();
        result.AssignValuesOf(this, gameConfiguration);
        return result;
    }

    #endregion
    #region IAssignable<CastleSiegeNpcDefinition>-implementations

    public override void AssignValuesOf(
        DataModel.Configuration.CastleSiegeNpcDefinition other,
        DataModel.Configuration.GameConfiguration gameConfiguration
        )
    {
        base.AssignValuesOf(other, gameConfiguration);
        // Set after the base copy, so the Id from GetId on other wins.
        Id = other.GetId();
    }

    #endregion
}
