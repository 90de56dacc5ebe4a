/*
 * Persisted NPC state entity given IIdentifiable access to its inherited Id; equality and hashing
 * follow that Id alone, and Convert hands back this instance.
 */
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

public class CastleSiegeNpcState : RENVOLOR.DataModel.Entities.CastleSiegeNpcState, IIdentifiable, IConvertibleTo<CastleSiegeNpcState>
{
    Guid IIdentifiable.Id
    {
        get => this.Id;
        set => this.Id = value;
    }

    public override bool Equals(object? obj)
    {
        return obj is IIdentifiable identifiable ? (identifiable.Id == this.Id) : base.Equals(obj);
    }

    public override int GetHashCode() => this.Id.GetHashCode();

    public CastleSiegeNpcState Convert() => this;
}
