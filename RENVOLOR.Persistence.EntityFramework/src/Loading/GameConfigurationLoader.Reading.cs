/*
 * Each method turns the rows of one DbDataReader result set into entities of one kind. Each method
 * reads columns by fixed ordinal, so the query that produced the reader must return its columns in
 * exactly that order. Every entity goes into a dictionary keyed by its Id. It is also appended to
 * a row list, paired with the nullable Guid columns of that row. The methods share only these
 * per-type fields, and none of them moves the reader to another result set.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.Persistence.EntityFramework.Loading;

namespace RENVOLOR.Persistence.EntityFramework.Loading;
using RENVOLOR.Persistence.EntityFramework.Model;

/// <summary>
/// GameConfigurationLoader DbDataReader 해석 partial.
/// </summary>
internal sealed partial class GameConfigurationLoader
{
    /// <summary>
    /// Reads columns 0 to 7 of an increasable item option. Column 1 goes into the row tuple but not
    /// into the entity. Weight is read as a 16-bit integer and narrowed to byte, so the stored
    /// value is expected to stay within 0 to 255.
    /// </summary>
    private async ValueTask ReadIncreasableItemOptionAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        // ReadAsync returns false at the end of the current result set, and that ends the loop.
        // The token is passed on every call, so a cancellation stops the loop between rows.
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new Model.IncreasableItemOption
            {
                Id = reader.GetGuid(0),
                LevelType = (LevelType)reader.GetInt32(2),
                OptionTypeId = reader.IsDBNull(4) ? null : reader.GetGuid(4),
                PowerUpDefinitionId = reader.IsDBNull(5) ? null : reader.GetGuid(5),
                Weight = (byte)reader.GetInt16(7),
            };
            // These two columns are set after the object initializer rather than inside it. The
            // result is the same: both are plain Int32 reads with no null check, so a DBNull in
            // column 3 or 6 makes GetInt32 throw.
            entity.Number = reader.GetInt32(3);
            entity.SubOptionType = reader.GetInt32(6);

            // The indexer overwrites an existing key. If two rows share an Id, the dictionary
            // keeps only the later entity, while the row list below still gets both.
            _IncreasableItemOption[entity.Id] = entity;

            // The tuple holds columns 4, 5 and 1 in that order. Columns 4 and 5 repeat the ids
            // already on the entity, and column 1 is kept only here. A DBNull becomes null instead
            // of a Guid.
            _IncreasableItemOptionRows.Add((
                entity,
                reader.IsDBNull(4) ? null : reader.GetGuid(4),
                reader.IsDBNull(5) ? null : reader.GetGuid(5),
                reader.IsDBNull(1) ? null : reader.GetGuid(1)));
        }
    }

    /// <summary>
    /// Reads columns 0 to 4 of an item option level. Column 1 appears only in the row tuple, after
    /// the power-up id from column 3.
    /// </summary>
    private async ValueTask ReadItemOptionOfLevelAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new Model.ItemOptionOfLevel
            {
                Id = reader.GetGuid(0),
                Level = reader.GetInt32(2),
                PowerUpDefinitionId = reader.IsDBNull(3) ? null : reader.GetGuid(3),
                RequiredItemLevel = reader.GetInt32(4),
            };

            _ItemOptionOfLevel[entity.Id] = entity;

            _ItemOptionOfLevelRows.Add((
                entity,
                reader.IsDBNull(3) ? null : reader.GetGuid(3),
                reader.IsDBNull(1) ? null : reader.GetGuid(1)));
        }
    }

    /// <summary>
    /// Price is read as a 64-bit value. Level and Price have no null check, so a DBNull there
    /// throws. Column 1 is the only nullable Guid, and it is kept only in the tuple.
    /// </summary>
    private async ValueTask ReadItemLevelPriceAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new Model.ItemLevelPrice
            {
                Id = reader.GetGuid(0),
                Level = reader.GetInt32(2),
                Price = reader.GetInt64(3),
            };

            _ItemLevelPrice[entity.Id] = entity;

            _ItemLevelPriceRows.Add((
                entity,
                reader.IsDBNull(1) ? null : reader.GetGuid(1)));
        }
    }

    /// <summary>
    /// Reads columns 0 to 5. The tuple order is 3, 5, 4, so the Guid from column 4 sits last, and
    /// it is not set on the entity. AggregateType is cast straight from the stored integer, with no
    /// check that the enum defines that value.
    /// </summary>
    private async ValueTask ReadItemBasePowerUpDefinitionAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new Model.ItemBasePowerUpDefinition
            {
                Id = reader.GetGuid(0),
                AggregateType = (AggregateType)reader.GetInt32(1),
                BaseValue = reader.GetFloat(2),
                BonusPerLevelTableId = reader.IsDBNull(3) ? null : reader.GetGuid(3),
                TargetAttributeId = reader.IsDBNull(5) ? null : reader.GetGuid(5),
            };

            _ItemBasePowerUpDefinition[entity.Id] = entity;

            _ItemBasePowerUpDefinitionRows.Add((
                entity,
                reader.IsDBNull(3) ? null : reader.GetGuid(3),
                reader.IsDBNull(5) ? null : reader.GetGuid(5),
                reader.IsDBNull(4) ? null : reader.GetGuid(4)));
        }
    }

    /// <summary>
    /// Column 3 is not read at all. The tuple carries five Guids in column order 1, 4, 2, 7, 8, and
    /// only column 1 is also set on the entity. MinimumItemLevel is nullable: a DBNull in column 5
    /// gives null, and otherwise the Int16 is narrowed to byte.
    /// </summary>
    private async ValueTask ReadAttributeRequirementAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new Model.AttributeRequirement
            {
                Id = reader.GetGuid(0),
                AttributeId = reader.IsDBNull(1) ? null : reader.GetGuid(1),
                MinimumItemLevel = reader.IsDBNull(5) ? null : (byte)reader.GetInt16(5),
                MinimumValue = reader.GetInt32(6),
            };

            _AttributeRequirement[entity.Id] = entity;

            _AttributeRequirementRows.Add((
                entity,
                reader.IsDBNull(1) ? null : reader.GetGuid(1),
                reader.IsDBNull(4) ? null : reader.GetGuid(4),
                reader.IsDBNull(2) ? null : reader.GetGuid(2),
                reader.IsDBNull(7) ? null : reader.GetGuid(7),
                reader.IsDBNull(8) ? null : reader.GetGuid(8)));
        }
    }

    /// <summary>
    /// All three Guids kept in the tuple (columns 2, 3, 4) are also set on the entity.
    /// AncientSetDiscriminator is a plain Int32 read from column 1.
    /// </summary>
    private async ValueTask ReadItemOfItemSetAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new Model.ItemOfItemSet
            {
                Id = reader.GetGuid(0),
                AncientSetDiscriminator = reader.GetInt32(1),
                BonusOptionId = reader.IsDBNull(2) ? null : reader.GetGuid(2),
                ItemDefinitionId = reader.IsDBNull(3) ? null : reader.GetGuid(3),
                ItemSetGroupId = reader.IsDBNull(4) ? null : reader.GetGuid(4),
            };

            _ItemOfItemSet[entity.Id] = entity;

            _ItemOfItemSetRows.Add((
                entity,
                reader.IsDBNull(2) ? null : reader.GetGuid(2),
                reader.IsDBNull(3) ? null : reader.GetGuid(3),
                reader.IsDBNull(4) ? null : reader.GetGuid(4)));
        }
    }

    /// <summary>
    /// Column 2 is the only Guid, and it is kept only in the tuple. The three numeric settings
    /// accept DBNull and become null. Name is read with GetString and no null check, so it must
    /// never be DBNull.
    /// </summary>
    private async ValueTask ReadItemStatProfileAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new Model.ItemStatProfile
            {
                Id = reader.GetGuid(0),
                ExcellentLevelAdd = reader.IsDBNull(1) ? null : reader.GetInt32(1),
                LevelPerItemLevel = reader.IsDBNull(3) ? null : reader.GetInt32(3),
                Name = reader.GetString(4),
                StrengthPerOptionLevel = reader.IsDBNull(5) ? null : reader.GetInt32(5),
            };

            _ItemStatProfile[entity.Id] = entity;

            _ItemStatProfileRows.Add((
                entity,
                reader.IsDBNull(2) ? null : reader.GetGuid(2)));
        }
    }

    /// <summary>
    /// Column 3 appears only in the tuple. KeepBase and LevelRequirementBasis are read as booleans,
    /// so the provider must return those columns as a boolean type.
    /// </summary>
    private async ValueTask ReadItemRequirementFormulaAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new Model.ItemRequirementFormula
            {
                Id = reader.GetGuid(0),
                Add = reader.GetInt32(1),
                AttributeId = reader.IsDBNull(2) ? null : reader.GetGuid(2),
                KeepBase = reader.GetBoolean(4),
                LevelRequirementBasis = reader.GetBoolean(5),
                LevelWeight = reader.GetInt32(6),
                Percent = reader.GetInt32(7),
            };

            _ItemRequirementFormula[entity.Id] = entity;

            _ItemRequirementFormulaRows.Add((
                entity,
                reader.IsDBNull(2) ? null : reader.GetGuid(2),
                reader.IsDBNull(3) ? null : reader.GetGuid(3)));
        }
    }

    /// <summary>
    /// Reads all fifteen columns from 0 to 14. The three state columns are cast straight to
    /// ItemStatTermState. Column 11 is kept only in the tuple, which holds columns 6, 13 and 11 in
    /// that order.
    /// </summary>
    private async ValueTask ReadItemStatTermsAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new Model.ItemStatTerms
            {
                Id = reader.GetGuid(0),
                AncientAdd = reader.GetInt32(1),
                AncientAfterLevelBonus = reader.GetBoolean(2),
                AncientDropLevelDivisor = reader.GetInt32(3),
                AncientState = (ItemStatTermState)reader.GetInt32(4),
                AncientTimes = reader.GetInt32(5),
                AttributeId = reader.IsDBNull(6) ? null : reader.GetGuid(6),
                ExcellentAdd = reader.GetInt32(7),
                ExcellentDropLevelDivisor = reader.GetInt32(8),
                ExcellentState = (ItemStatTermState)reader.GetInt32(9),
                ExcellentTimes = reader.GetInt32(10),
                PerLevelAfterHalving = reader.IsDBNull(12) ? null : reader.GetInt32(12),
                TableId = reader.IsDBNull(13) ? null : reader.GetGuid(13),
                TableState = (ItemStatTermState)reader.GetInt32(14),
            };

            _ItemStatTerms[entity.Id] = entity;

            _ItemStatTermsRows.Add((
                entity,
                reader.IsDBNull(6) ? null : reader.GetGuid(6),
                reader.IsDBNull(13) ? null : reader.GetGuid(13),
                reader.IsDBNull(11) ? null : reader.GetGuid(11)));
        }
    }

    /// <summary>
    /// Number is read as an Int16 and narrowed to byte. The tuple order is 2, 4, 1: mixed jewel,
    /// single jewel, then the Guid from column 1, which the entity does not hold.
    /// </summary>
    private async ValueTask ReadJewelMixAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new Model.JewelMix
            {
                Id = reader.GetGuid(0),
                MixedJewelId = reader.IsDBNull(2) ? null : reader.GetGuid(2),
                Number = (byte)reader.GetInt16(3),
                SingleJewelId = reader.IsDBNull(4) ? null : reader.GetGuid(4),
            };

            _JewelMix[entity.Id] = entity;

            _JewelMixRows.Add((
                entity,
                reader.IsDBNull(2) ? null : reader.GetGuid(2),
                reader.IsDBNull(4) ? null : reader.GetGuid(4),
                reader.IsDBNull(1) ? null : reader.GetGuid(1)));
        }
    }

    /// <summary>
    /// The X spawn coordinates accept DBNull, but the Y coordinates in columns 4 and 7 do not. For
    /// example, a row with X null and Y 12 loads, while a row with Y null throws. The tuple keeps
    /// the ground id and the two goal ids.
    /// </summary>
    private async ValueTask ReadBattleZoneDefinitionAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new Model.BattleZoneDefinition
            {
                Id = reader.GetGuid(0),
                GroundId = reader.IsDBNull(1) ? null : reader.GetGuid(1),
                LeftGoalId = reader.IsDBNull(2) ? null : reader.GetGuid(2),
                LeftTeamSpawnPointX = reader.IsDBNull(3) ? null : (byte)reader.GetInt16(3),
                LeftTeamSpawnPointY = (byte)reader.GetInt16(4),
                RightGoalId = reader.IsDBNull(5) ? null : reader.GetGuid(5),
                RightTeamSpawnPointX = reader.IsDBNull(6) ? null : (byte)reader.GetInt16(6),
                RightTeamSpawnPointY = (byte)reader.GetInt16(7),
                Type = (BattleType)reader.GetInt32(8),
            };

            _BattleZoneDefinition[entity.Id] = entity;

            _BattleZoneDefinitionRows.Add((
                entity,
                reader.IsDBNull(1) ? null : reader.GetGuid(1),
                reader.IsDBNull(2) ? null : reader.GetGuid(2),
                reader.IsDBNull(5) ? null : reader.GetGuid(5)));
        }
    }

    /// <summary>
    /// A rectangle has no Guid columns besides its Id. All four coordinates are read as Int16
    /// values and narrowed to byte.
    /// </summary>
    private async ValueTask ReadRectangleAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new Model.Rectangle
            {
                Id = reader.GetGuid(0),
                X1 = (byte)reader.GetInt16(1),
                X2 = (byte)reader.GetInt16(2),
                Y1 = (byte)reader.GetInt16(3),
                Y2 = (byte)reader.GetInt16(4),
            };

            _Rectangle[entity.Id] = entity;
            // With no foreign key columns to keep, the row list stores the entity itself instead
            // of a tuple.
            _RectangleRows.Add(entity);
        }
    }
}
