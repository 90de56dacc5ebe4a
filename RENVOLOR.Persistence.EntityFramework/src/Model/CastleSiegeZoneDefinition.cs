/*
 * Maps a castle siege zone definition to the config schema with its own Guid key. Equality and
 * hashing compare only that key. Clone produces a persistence instance filled by AssignValuesOf,
 * which copies the base values and then the Id.
 */
using RENVOLOR.DataModel.Configuration;
using System.ComponentModel.DataAnnotations.Schema;

namespace RENVOLOR.Persistence.EntityFramework.Model;

[Table(nameof(CastleSiegeZoneDefinition), Schema = "config")]
internal class CastleSiegeZoneDefinition : DataModel.Configuration.CastleSiegeZoneDefinition, IIdentifiable
{
    #region Properties

    /// <summary>
    /// GetHashCode reads this key, so it must not change while the zone is in a hash-based
    /// collection.
    /// </summary>
    public Guid Id { get; set; }

    #endregion

    #region Object-implementations

    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == Id : base.Equals(obj);

    public override int GetHashCode() => Id.GetHashCode();

    #endregion
    #region ICloneable<CastleSiegeZoneDefinition>-implementations

    public override DataModel.Configuration.CastleSiegeZoneDefinition Clone(DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // A persistence instance is created so the copy fits the mapped zone lists and respawn
        // keys.
        var result = new CastleSiegeZoneDefinition();
        result.AssignValuesOf(this, gameConfiguration);
        return result;
    }

    #endregion
    #region IAssignable<CastleSiegeZoneDefinition>-implementations

    public override void AssignValuesOf(
        DataModel.Configuration.CastleSiegeZoneDefinition other,
        DataModel.Configuration.GameConfiguration gameConfiguration
        )
    {
        base.AssignValuesOf(other, gameConfiguration);
        // Set last, so the Id that GetId yields for other overrides anything the base copy left.
        Id = other.GetId();
    }

    #endregion
}
