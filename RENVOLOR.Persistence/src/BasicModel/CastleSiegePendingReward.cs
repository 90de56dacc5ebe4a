/*
 * Pending reward entity made identifiable by forwarding IIdentifiable.Id to its inherited Id, with
 * Equals and GetHashCode based only on it and Convert returning itself.
 */
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

public class CastleSiegePendingReward : RENVOLOR.DataModel.Entities.CastleSiegePendingReward, IIdentifiable, IConvertibleTo<CastleSiegePendingReward>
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

    public CastleSiegePendingReward Convert() => this;
}
