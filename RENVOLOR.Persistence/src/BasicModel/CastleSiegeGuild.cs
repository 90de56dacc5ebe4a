/*
 * Guild entity that exposes its inherited Id through IIdentifiable, compares and hashes by that
 * Id, and converts to itself without copying.
 */
using RENVOLOR.Persistence.Json;

namespace RENVOLOR.Persistence.BasicModel;

public class CastleSiegeGuild : RENVOLOR.DataModel.Entities.CastleSiegeGuild, IIdentifiable, IConvertibleTo<CastleSiegeGuild>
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

    public CastleSiegeGuild Convert() => this;
}
