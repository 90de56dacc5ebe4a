/*
 * Maps one entry of the castle siege state schedule to the config schema under its own Guid key.
 * Equality and hashing use only that key. Clone makes a new persistence instance whose values and
 * Id come from AssignValuesOf.
 */
using RENVOLOR.DataModel.Configuration;
using System.ComponentModel.DataAnnotations.Schema;

namespace RENVOLOR.Persistence.EntityFramework.Model;

[Table(nameof(CastleSiegeStateScheduleEntry), Schema = "config")]
internal class CastleSiegeStateScheduleEntry : DataModel.Configuration.CastleSiegeStateScheduleEntry, IIdentifiable
{
    #region Properties

    /// <summary>
    /// Must stay fixed while the entry sits in a hash-based collection, since GetHashCode reads it.
    /// </summary>
    public Guid Id { get; set; }

    #endregion

    #region Object-implementations

    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == Id : base.Equals(obj);

    public override int GetHashCode() => Id.GetHashCode();

    #endregion
    #region ICloneable<CastleSiegeStateScheduleEntry>-implementations

    public override DataModel.Configuration.CastleSiegeStateScheduleEntry Clone(DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        // A persistence instance is created so the copy can live in the mapped schedule list.
        var result = new CastleSiegeStateScheduleEntry();
        result.AssignValuesOf(this, gameConfiguration);
        return result;
    }

    #endregion
    #region IAssignable<CastleSiegeStateScheduleEntry>-implementations

    public override void AssignValuesOf(
        DataModel.Configuration.CastleSiegeStateScheduleEntry other,
        DataModel.Configuration.GameConfiguration gameConfiguration
        )
    {
        base.AssignValuesOf(other, gameConfiguration);
        // Assigned after the base copy, so the clone ends with the value GetId returns for other.
        Id = other.GetId();
    }

    #endregion
}
