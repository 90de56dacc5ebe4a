/*
 * Adds a Guid Id to the data-model schedule entry. Clone makes a new entry of this type, copies
 * base values using gameConfiguration and then the Id from GetId, and Equals treats any
 * IIdentifiable with the same Id as equal.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

public class CastleSiegeStateScheduleEntry : RENVOLOR.DataModel.Configuration.CastleSiegeStateScheduleEntry, IIdentifiable, IConvertibleTo<CastleSiegeStateScheduleEntry>
{
    public Guid Id { get; set; }

    public override RENVOLOR.DataModel.Configuration.CastleSiegeStateScheduleEntry Clone(RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        CastleSiegeStateScheduleEntry clone = new CastleSiegeStateScheduleEntry();
        clone.AssignValuesOf(this, gameConfiguration);
        return clone;
    }

    public override void AssignValuesOf(RENVOLOR.DataModel.Configuration.CastleSiegeStateScheduleEntry other, RENVOLOR.DataModel.Configuration.GameConfiguration gameConfiguration)
    {
        base.AssignValuesOf(other, gameConfiguration);
        this.Id = other.GetId();
    }

    public override bool Equals(object? obj)
    {
        return obj is IIdentifiable identifiable ? (identifiable.Id == this.Id) : base.Equals(obj);
    }

    /// <summary>
    /// The hash uses only the Id, so keep the Id fixed while the entry is in a hashed set.
    /// </summary>
    public override int GetHashCode() => this.Id.GetHashCode();

    public CastleSiegeStateScheduleEntry Convert() => this;
}
