/*
 * Maps one castle siege upgrade definition to the config schema with its own Guid key. Equality
 * and hashing rest on that key alone. Cloning creates a persistence instance, copies the base
 * values, then sets the Id.
 */
using RENVOLOR.DataModel.Configuration;
using System.ComponentModel.DataAnnotations.Schema;

namespace RENVOLOR.Persistence.EntityFramework.Model;

[Table(nameof(CastleSiegeUpgradeDefinition), Schema = "config")]
internal class CastleSiegeUpgradeDefinition : DataModel.Configuration.CastleSiegeUpgradeDefinition, IIdentifiable
{
    #region Properties

    /// <summary>
    /// Changing it while the object is in a hash-based collection breaks lookups, because
    /// GetHashCode uses it.
    /// </summary>
    public Guid Id { get; set; }

    #endregion

    #region Object-implementations

    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == Id : base.Equals(obj);

    public override int GetHashCode() => Id.GetHashCode();

    #endregion
    #region ICloneable<CastleSiegeUpgradeDefinition>-implementations

    public override DataModel.Configuration.CastleSiegeUpgradeDefinition Clone(DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // A persistence instance is created so the copy fits the mapped Raw upgrade lists.
        var result = new CastleSiegeUpgradeDefinition();
        result.AssignValuesOf(this, gameConfiguration);
        return result;
    }

    #endregion
    #region IAssignable<CastleSiegeUpgradeDefinition>-implementations

    public override void AssignValuesOf(
        DataModel.Configuration.CastleSiegeUpgradeDefinition other,
        DataModel.Configuration.GameConfiguration gameConfiguration
        )
    {
        base.AssignValuesOf(other, gameConfiguration);
        // Runs after the base copy, so the value GetId yields for other is the final Id.
        Id = other.GetId();
    }

    #endregion
}
