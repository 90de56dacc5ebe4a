/*
 * Persists runtime castle siege state in the data schema. NPC states and guilds are exposed as
 * base-typed collections that lazily wrap mapped Raw lists of persistence entities. Identity is
 * the inherited Id, reached through an explicit IIdentifiable implementation, and Convert produces
 * the basic model form.
 */
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace RENVOLOR.Persistence.EntityFramework.Model;

[Table(nameof(CastleSiegeData), Schema = "data")]
internal class CastleSiegeData : DataModel.Entities.CastleSiegeData, IIdentifiable, IConvertibleTo<BasicModel.CastleSiegeData>
{
    #region Properties

    /// <summary>
    /// The explicit implementation forwards to the inherited Id, so the interface and the base
    /// class read and write one value.
    /// </summary>
    Guid IIdentifiable.Id
    {
        get => base.Id;
        set => base.Id = value;
    }

    #endregion
    #region Navigation-Properties

    [NotMapped]
    public override ICollection<DataModel.Entities.CastleSiegeNpcState> NpcStates
    {
        get => (
            base.NpcStates ??=
            new CollectionAdapter<DataModel.Entities.CastleSiegeNpcState, CastleSiegeNpcState>(RawNpcStates)
            );
    }
    public ICollection<CastleSiegeNpcState> RawNpcStates { get; } = [];

    [NotMapped]
    public override ICollection<DataModel.Entities.CastleSiegeGuild> Guilds
    {
        get => (
            base.Guilds ??=
            new CollectionAdapter<DataModel.Entities.CastleSiegeGuild, CastleSiegeGuild>(RawGuilds)
            );
    }
    public ICollection<CastleSiegeGuild> RawGuilds { get; } = [];

    #endregion

    #region Object-implementations

    /// <summary>
    /// Equal to any IIdentifiable that shares the Id, whatever its type.
    /// </summary>
    public override bool Equals(object? obj) => obj is IIdentifiable identifiable ? identifiable.Id == Id : base.Equals(obj);

    public override int GetHashCode() => Id.GetHashCode();

    #endregion
    #region IConvertibleTo<BasicModel.CastleSiegeData>-implementations

    /// <summary>
    /// Hands this whole entity, including its collections, to BasicModelConverter, which builds the
    /// result.
    /// </summary>
    public BasicModel.CastleSiegeData Convert()
    {
        return BasicModelConverter.Convert<BasicModel.CastleSiegeData>(this);
    }

    #endregion
}
