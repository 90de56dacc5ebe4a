/*
 * Maps a saved castle siege NPC state to a data-schema table. Identity is the inherited Id,
 * exposed through IIdentifiable, and both equality and hashing use only that Id.
 */
using RENVOLOR.DataModel.Entities;
using System.ComponentModel.DataAnnotations.Schema;

namespace RENVOLOR.Persistence.EntityFramework.Model;

[Table(nameof(CastleSiegeNpcState), Schema = "data")]
internal class CastleSiegeNpcState : DataModel.Entities.CastleSiegeNpcState, IIdentifiable
{
    #region Properties

    Guid IIdentifiable.Id
    {
        get => base.Id;
        set => base.Id = value;
    }

    #endregion

    #region Object-implementations

    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == Id : base.Equals(obj);

    public override int GetHashCode() => Id.GetHashCode();

    #endregion
}
