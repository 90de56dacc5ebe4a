/*
 * Builds model entities from database result sets, one reader method per table, each draining its
 * DbDataReader row by row and reading every column by fixed ordinal position. Each row becomes one
 * new entity, stored in that table's dictionary under its Id and appended to that table's row
 * list. Most row lists hold tuples that pair the entity with nullable Guids copied from its
 * reference columns; some of those columns, such as the ones at ordinal 1 in ReadEnterGateAsync
 * and ordinal 2 in ReadGameMapTerrainVariantAsync, are never set on the entity and exist only in
 * the tuple. Each method needs the reader positioned on a result set whose columns follow exactly
 * the ordinals it uses, since nothing is looked up by column name.
 */
using System;
using System.Data;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.Extensions.Logging;
using Npgsql;
using Nito.AsyncEx;

namespace RENVOLOR.Persistence.EntityFramework.Loading;
using RENVOLOR.Persistence.EntityFramework.Model;

internal sealed partial class GameConfigurationLoader
{
    /// <summary>
    /// Column layout: 0 Id, 1 a nullable Guid kept only in the row tuple, 2 LevelRequirement, 3
    /// Number, 4 nullable TargetGateId, 5 to 8 the X1, X2, Y1, Y2 bounds. The loop ends when
    /// ReadAsync returns false, so an empty result set adds nothing to the dictionary or the list;
    /// the token is passed to every ReadAsync call.
    /// </summary>
    private async ValueTask ReadEnterGateAsync(System.Data.Common.DbDataReader reader, System.Threading.CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new RENVOLOR.Persistence.EntityFramework.Model.EnterGate();
            // Id
            entity.Id = reader.GetGuid(0);
            // LevelRequirement
            entity.LevelRequirement = reader.GetInt16(2);
            // Number
            entity.Number = reader.GetInt16(3);
            // TargetGateId
            if (!reader.IsDBNull(4))
            {
                // When column 4 is NULL the assignment is skipped and TargetGateId keeps whatever
                // default the new entity has.
                entity.TargetGateId = reader.GetGuid(4);
            }

            // X1
            entity.X1 = (byte)reader.GetInt16(5);
            // X2
            entity.X2 = (byte)reader.GetInt16(6);
            // Y1
            entity.Y1 = (byte)reader.GetInt16(7);
            // Y2
            entity.Y2 = (byte)reader.GetInt16(8);
            // The indexer overwrites on a repeated Id, so the dictionary keeps the last row with
            // that Id while the row list below still gets one entry per row.
            _EnterGate[entity.Id] = entity;
            // Tuple order is (entity, column 4, column 1): the target gate Guid comes before the
            // column 1 Guid even though its ordinal is higher, so any code reading these tuples
            // must follow this order.
            _EnterGateRows.Add((entity, reader.IsDBNull(4) ? null : reader.GetGuid(4), reader.IsDBNull(1) ? null : reader.GetGuid(1)));
        }
    }

    /// <summary>
    /// Column layout: 0 Id, 1 Direction as an int enum value, 2 IsSpawnGate, 3 nullable MapId, 4 to
    /// 7 the gate bounds, each narrowed from a 16-bit integer to byte.
    /// </summary>
    private async ValueTask ReadExitGateAsync(System.Data.Common.DbDataReader reader, System.Threading.CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new RENVOLOR.Persistence.EntityFramework.Model.ExitGate();
            // Id
            entity.Id = reader.GetGuid(0);
            // Direction
            entity.Direction = (RENVOLOR.DataModel.Configuration.Direction)reader.GetInt32(1);
            // IsSpawnGate
            entity.IsSpawnGate = reader.GetBoolean(2);
            // MapId
            if (!reader.IsDBNull(3))
            {
                entity.MapId = reader.GetGuid(3);
            }

            // X1
            entity.X1 = (byte)reader.GetInt16(4);
            // X2
            entity.X2 = (byte)reader.GetInt16(5);
            // Y1
            entity.Y1 = (byte)reader.GetInt16(6);
            // Y2
            entity.Y2 = (byte)reader.GetInt16(7);
            _ExitGate[entity.Id] = entity;
            // MapId is copied into the tuple as well as onto the entity, with NULL becoming a null
            // Guid instead of a skipped assignment.
            _ExitGateRows.Add((entity, reader.IsDBNull(3) ? null : reader.GetGuid(3)));
        }
    }

    /// <summary>
    /// Column layout: 0 Id, 1 Direction, 2 nullable GameMapId, 3 nullable MaximumHealthOverride, 4
    /// nullable MonsterDefinitionId, 5 Quantity, 6 SpawnTrigger, 7 WaveNumber, 8 to 11 bounds.
    /// </summary>
    private async ValueTask ReadMonsterSpawnAreaAsync(System.Data.Common.DbDataReader reader, System.Threading.CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new RENVOLOR.Persistence.EntityFramework.Model.MonsterSpawnArea();
            // Id
            entity.Id = reader.GetGuid(0);
            // Direction
            entity.Direction = (RENVOLOR.DataModel.Configuration.Direction)reader.GetInt32(1);
            // GameMapId
            if (!reader.IsDBNull(2))
            {
                entity.GameMapId = reader.GetGuid(2);
            }

            // MaximumHealthOverride
            if (!reader.IsDBNull(3))
            {
                // A NULL override leaves the property at its default rather than storing zero.
                entity.MaximumHealthOverride = reader.GetInt32(3);
            }

            // MonsterDefinitionId
            if (!reader.IsDBNull(4))
            {
                entity.MonsterDefinitionId = reader.GetGuid(4);
            }

            // Quantity
            entity.Quantity = reader.GetInt16(5);
            // SpawnTrigger
            entity.SpawnTrigger = (RENVOLOR.DataModel.Configuration.SpawnTrigger)reader.GetInt32(6);
            // WaveNumber
            entity.WaveNumber = (byte)reader.GetInt16(7);
            // X1
            entity.X1 = (byte)reader.GetInt16(8);
            // X2
            entity.X2 = (byte)reader.GetInt16(9);
            // Y1
            entity.Y1 = (byte)reader.GetInt16(10);
            // Y2
            entity.Y2 = (byte)reader.GetInt16(11);
            _MonsterSpawnArea[entity.Id] = entity;
            // The tuple carries the map Guid (column 2) and then the monster definition Guid
            // (column 4), both null when the column is NULL.
            _MonsterSpawnAreaRows.Add((entity, reader.IsDBNull(2) ? null : reader.GetGuid(2), reader.IsDBNull(4) ? null : reader.GetGuid(4)));
        }
    }

    /// <summary>
    /// Column layout: 0 Id, 1 Description, 2 a nullable Guid kept only in the tuple, 3 Number, 4
    /// nullable TerrainData. Description is read without a null check, so that column must hold a
    /// value for the row to load.
    /// </summary>
    private async ValueTask ReadGameMapTerrainVariantAsync(System.Data.Common.DbDataReader reader, System.Threading.CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new RENVOLOR.Persistence.EntityFramework.Model.GameMapTerrainVariant();
            // Id
            entity.Id = reader.GetGuid(0);
            // Description
            entity.Description = reader.GetString(1);
            // Number
            entity.Number = reader.GetInt16(3);
            // TerrainData
            if (!reader.IsDBNull(4))
            {
                // GetFieldValue<byte[]> returns the binary column content as a byte array; a NULL
                // column leaves TerrainData unassigned.
                entity.TerrainData = reader.GetFieldValue<byte[]>(4);
            }

            _GameMapTerrainVariant[entity.Id] = entity;
            _GameMapTerrainVariantRows.Add((entity, reader.IsDBNull(2) ? null : reader.GetGuid(2)));
        }
    }

    /// <summary>
    /// Column layout: 0 Id, 1 EndX, 2 EndY, 3 IsClientUpdateRequired, 4 a nullable Guid used only
    /// in the tuple, 5 SetTerrainAttribute, 6 StartX, 7 StartY, 8 TerrainAttribute as an int enum
    /// value.
    /// </summary>
    private async ValueTask ReadMiniGameTerrainChangeAsync(System.Data.Common.DbDataReader reader, System.Threading.CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new RENVOLOR.Persistence.EntityFramework.Model.MiniGameTerrainChange();
            // Id
            entity.Id = reader.GetGuid(0);
            // EndX
            entity.EndX = (byte)reader.GetInt16(1);
            // EndY
            entity.EndY = (byte)reader.GetInt16(2);
            // IsClientUpdateRequired
            entity.IsClientUpdateRequired = reader.GetBoolean(3);
            // SetTerrainAttribute
            entity.SetTerrainAttribute = reader.GetBoolean(5);
            // StartX
            entity.StartX = (byte)reader.GetInt16(6);
            // StartY
            entity.StartY = (byte)reader.GetInt16(7);
            // TerrainAttribute
            entity.TerrainAttribute = (RENVOLOR.DataModel.Configuration.TerrainAttributeType)reader.GetInt32(8);
            _MiniGameTerrainChange[entity.Id] = entity;
            _MiniGameTerrainChangeRows.Add((entity, reader.IsDBNull(4) ? null : reader.GetGuid(4)));
        }
    }

    /// <summary>
    /// Column layout: 0 Id, 1 nullable ItemRewardId, 2 a nullable Guid used only in the tuple, 3
    /// nullable Rank, 4 nullable RequiredKillId, 5 RequiredSuccess, 6 RewardAmount, 7 RewardType.
    /// </summary>
    private async ValueTask ReadMiniGameRewardAsync(System.Data.Common.DbDataReader reader, System.Threading.CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new RENVOLOR.Persistence.EntityFramework.Model.MiniGameReward();
            // Id
            entity.Id = reader.GetGuid(0);
            // ItemRewardId
            if (!reader.IsDBNull(1))
            {
                entity.ItemRewardId = reader.GetGuid(1);
            }

            // Rank
            if (!reader.IsDBNull(3))
            {
                // Rank is only assigned when present, so a NULL rank stays at the entity's
                // default.
                entity.Rank = reader.GetInt32(3);
            }

            // RequiredKillId
            if (!reader.IsDBNull(4))
            {
                entity.RequiredKillId = reader.GetGuid(4);
            }

            // RequiredSuccess
            entity.RequiredSuccess = (RENVOLOR.DataModel.Configuration.MiniGameSuccessFlags)reader.GetInt32(5);
            // RewardAmount
            entity.RewardAmount = reader.GetInt32(6);
            // RewardType
            entity.RewardType = (RENVOLOR.DataModel.Configuration.MiniGameRewardType)reader.GetInt32(7);
            _MiniGameReward[entity.Id] = entity;
            // Tuple order is (entity, column 1, column 4, column 2): item reward, required kill,
            // then the Guid not set on the entity.
            _MiniGameRewardRows.Add((entity, reader.IsDBNull(1) ? null : reader.GetGuid(1), reader.IsDBNull(4) ? null : reader.GetGuid(4), reader.IsDBNull(2) ? null : reader.GetGuid(2)));
        }
    }

    /// <summary>
    /// Column layout: 0 Id, 1 nullable AttributeDefinitionId, 2 a Guid kept only in the tuple, 3
    /// Value read as a single-precision float.
    /// </summary>
    private async ValueTask ReadMonsterAttributeAsync(System.Data.Common.DbDataReader reader, System.Threading.CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new RENVOLOR.Persistence.EntityFramework.Model.MonsterAttribute();
            // Id
            entity.Id = reader.GetGuid(0);
            // AttributeDefinitionId
            if (!reader.IsDBNull(1))
            {
                entity.AttributeDefinitionId = reader.GetGuid(1);
            }

            // Value
            entity.Value = reader.GetFloat(3);
            _MonsterAttribute[entity.Id] = entity;
            // The tuple repeats the attribute definition Guid from column 1 and adds column 2, so
            // both references stay available with NULL mapped to null.
            _MonsterAttributeRows.Add((entity, reader.IsDBNull(1) ? null : reader.GetGuid(1), reader.IsDBNull(2) ? null : reader.GetGuid(2)));
        }
    }

    /// <summary>
    /// Column layout: 0 Id, 1 nullable MagicEffectDefinitionId, 2 nullable MaximumLevel, 3 nullable
    /// MinimumLevel, 4 a nullable Guid kept only in the tuple.
    /// </summary>
    private async ValueTask ReadBuffAsync(System.Data.Common.DbDataReader reader, System.Threading.CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new RENVOLOR.Persistence.EntityFramework.Model.Buff();
            // Id
            entity.Id = reader.GetGuid(0);
            // MagicEffectDefinitionId
            if (!reader.IsDBNull(1))
            {
                entity.MagicEffectDefinitionId = reader.GetGuid(1);
            }

            // MaximumLevel
            if (!reader.IsDBNull(2))
            {
                // Either level bound may be NULL independently; a missing bound leaves that
                // property at its default.
                entity.MaximumLevel = reader.GetInt32(2);
            }

            // MinimumLevel
            if (!reader.IsDBNull(3))
            {
                entity.MinimumLevel = reader.GetInt32(3);
            }

            _Buff[entity.Id] = entity;
            _BuffRows.Add((entity, reader.IsDBNull(1) ? null : reader.GetGuid(1), reader.IsDBNull(4) ? null : reader.GetGuid(4)));
        }
    }

    /// <summary>
    /// Columns 1 to 16 are all non-null scalars, so the row list holds the entities alone with no
    /// reference Guids.
    /// </summary>
    private async ValueTask ReadSimpleCraftingSettingsAsync(System.Data.Common.DbDataReader reader, System.Threading.CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new RENVOLOR.Persistence.EntityFramework.Model.SimpleCraftingSettings();
            // Id
            entity.Id = reader.GetGuid(0);
            // MaximumSuccessPercent
            entity.MaximumSuccessPercent = (byte)reader.GetInt16(1);
            // Money
            entity.Money = reader.GetInt32(2);
            // MoneyPerFinalSuccessPercentage
            entity.MoneyPerFinalSuccessPercentage = reader.GetInt32(3);
            // MultipleAllowed
            entity.MultipleAllowed = reader.GetBoolean(4);
            // NpcPriceDivisor
            entity.NpcPriceDivisor = reader.GetInt32(5);
            // ResultItemExcellentOptionChance
            entity.ResultItemExcellentOptionChance = (byte)reader.GetInt16(6);
            // ResultItemLuckOptionChance
            entity.ResultItemLuckOptionChance = (byte)reader.GetInt16(7);
            // ResultItemMaxExcOptionCount
            entity.ResultItemMaxExcOptionCount = (byte)reader.GetInt16(8);
            // ResultItemSelect
            entity.ResultItemSelect = (RENVOLOR.DataModel.Configuration.ItemCrafting.ResultItemSelection)reader.GetInt32(9);
            // ResultItemSkillChance
            entity.ResultItemSkillChance = (byte)reader.GetInt16(10);
            // SuccessPercent
            entity.SuccessPercent = (byte)reader.GetInt16(11);
            // SuccessPercentageAdditionForAncientItem
            entity.SuccessPercentageAdditionForAncientItem = reader.GetInt32(12);
            // SuccessPercentageAdditionForExcellentItem
            entity.SuccessPercentageAdditionForExcellentItem = reader.GetInt32(13);
            // SuccessPercentageAdditionForGuardianItem
            entity.SuccessPercentageAdditionForGuardianItem = reader.GetInt32(14);
            // SuccessPercentageAdditionForLuck
            entity.SuccessPercentageAdditionForLuck = reader.GetInt32(15);
            // SuccessPercentageAdditionForSocketItem
            entity.SuccessPercentageAdditionForSocketItem = reader.GetInt32(16);
            _SimpleCraftingSettings[entity.Id] = entity;
            _SimpleCraftingSettingsRows.Add(entity);
        }
    }

    /// <summary>
    /// Column layout: 0 Id, 1 AddPercentage, 2 FailResult, 3 to 6 amount and item level bounds, 7
    /// NpcPriceDivisor, 8 Reference, 9 a nullable Guid kept only in the tuple, 10 SuccessResult.
    /// </summary>
    private async ValueTask ReadItemCraftingRequiredItemAsync(System.Data.Common.DbDataReader reader, System.Threading.CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingRequiredItem();
            // Id
            entity.Id = reader.GetGuid(0);
            // AddPercentage
            entity.AddPercentage = (byte)reader.GetInt16(1);
            // FailResult
            entity.FailResult = (RENVOLOR.DataModel.Configuration.ItemCrafting.MixResult)reader.GetInt32(2);
            // MaximumAmount
            entity.MaximumAmount = (byte)reader.GetInt16(3);
            // MaximumItemLevel
            entity.MaximumItemLevel = (byte)reader.GetInt16(4);
            // MinimumAmount
            entity.MinimumAmount = (byte)reader.GetInt16(5);
            // MinimumItemLevel
            entity.MinimumItemLevel = (byte)reader.GetInt16(6);
            // NpcPriceDivisor
            entity.NpcPriceDivisor = reader.GetInt32(7);
            // Reference
            entity.Reference = (byte)reader.GetInt16(8);
            // SuccessResult
            entity.SuccessResult = (RENVOLOR.DataModel.Configuration.ItemCrafting.MixResult)reader.GetInt32(10);
            _ItemCraftingRequiredItem[entity.Id] = entity;
            // Column 9 is skipped while the entity is filled and appears only here, mapped to null
            // when the column is NULL.
            _ItemCraftingRequiredItemRows.Add((entity, reader.IsDBNull(9) ? null : reader.GetGuid(9)));
        }
    }

    /// <summary>
    /// Column layout: 0 Id, 1 AddLevel, 2 nullable Durability, 3 nullable ItemDefinitionId, 4
    /// RandomMaximumLevel, 5 RandomMinimumLevel, 6 Reference, 7 a nullable Guid kept only in the
    /// tuple.
    /// </summary>
    private async ValueTask ReadItemCraftingResultItemAsync(System.Data.Common.DbDataReader reader, System.Threading.CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new RENVOLOR.Persistence.EntityFramework.Model.ItemCraftingResultItem();
            // Id
            entity.Id = reader.GetGuid(0);
            // AddLevel
            entity.AddLevel = (byte)reader.GetInt16(1);
            // Durability
            if (!reader.IsDBNull(2))
            {
                // Durability is narrowed to byte only when present; NULL leaves the property
                // unassigned.
                entity.Durability = (byte)reader.GetInt16(2);
            }

            // ItemDefinitionId
            if (!reader.IsDBNull(3))
            {
                entity.ItemDefinitionId = reader.GetGuid(3);
            }

            // RandomMaximumLevel
            entity.RandomMaximumLevel = (byte)reader.GetInt16(4);
            // RandomMinimumLevel
            entity.RandomMinimumLevel = (byte)reader.GetInt16(5);
            // Reference
            entity.Reference = (byte)reader.GetInt16(6);
            _ItemCraftingResultItem[entity.Id] = entity;
            // The tuple holds the item definition Guid (column 3) followed by the column 7 Guid.
            _ItemCraftingResultItemRows.Add((entity, reader.IsDBNull(3) ? null : reader.GetGuid(3), reader.IsDBNull(7) ? null : reader.GetGuid(7)));
        }
    }

    /// <summary>
    /// Only Id and Money are read, and no reference columns exist, so the row list holds the
    /// entities alone.
    /// </summary>
    private async ValueTask ReadItemStorageAsync(System.Data.Common.DbDataReader reader, System.Threading.CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new RENVOLOR.Persistence.EntityFramework.Model.ItemStorage();
            // Id
            entity.Id = reader.GetGuid(0);
            // Money
            entity.Money = reader.GetInt32(1);
            _ItemStorage[entity.Id] = entity;
            _ItemStorageRows.Add(entity);
        }
    }

    /// <summary>
    /// Column layout: 0 Id, 1 nullable DefinitionId, 2 Durability, 3 HasSkill, 4 ItemSlot, 5
    /// nullable ItemStorageId, 6 Level, 7 PentagramElement, 8 nullable PentagramErrtels, 9
    /// PetExperience, 10 nullable Serial, 11 SocketCount, 12 to 14 the nullable store price fields.
    /// </summary>
    private async ValueTask ReadItemAsync(System.Data.Common.DbDataReader reader, System.Threading.CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var entity = new RENVOLOR.Persistence.EntityFramework.Model.Item();
            // Id
            entity.Id = reader.GetGuid(0);
            // DefinitionId
            if (!reader.IsDBNull(1))
            {
                entity.DefinitionId = reader.GetGuid(1);
            }

            // Durability
            entity.Durability = reader.GetDouble(2);
            // HasSkill
            entity.HasSkill = reader.GetBoolean(3);
            // ItemSlot
            entity.ItemSlot = (byte)reader.GetInt16(4);
            // ItemStorageId
            if (!reader.IsDBNull(5))
            {
                entity.ItemStorageId = reader.GetGuid(5);
            }

            // Level
            entity.Level = (byte)reader.GetInt16(6);
            // PentagramElement
            entity.PentagramElement = (byte)reader.GetInt16(7);
            // PentagramErrtels
            if (!reader.IsDBNull(8))
            {
                entity.PentagramErrtels = reader.GetString(8);
            }

            // PetExperience
            entity.PetExperience = reader.GetInt32(9);
            // Serial
            if (!reader.IsDBNull(10))
            {
                entity.Serial = reader.GetGuid(10);
            }

            // SocketCount
            entity.SocketCount = reader.GetInt32(11);
            // StorePrice
            if (!reader.IsDBNull(12))
            {
                entity.StorePrice = reader.GetInt32(12);
            }

            // StorePriceCoinType
            if (!reader.IsDBNull(13))
            {
                // The coin type is cast from its stored int only when the column is not NULL, so
                // an item without a store price keeps the default.
                entity.StorePriceCoinType = (RENVOLOR.DataModel.Configuration.CashShopCoinType)reader.GetInt32(13);
            }

            // StorePriceItemDefinitionId
            if (!reader.IsDBNull(14))
            {
                entity.StorePriceItemDefinitionId = reader.GetGuid(14);
            }

            _Item[entity.Id] = entity;
            // The tuple carries three Guids in ordinal order: definition (column 1), storage
            // (column 5) and store price item definition (column 14), each null when its column is
            // NULL.
            _ItemRows.Add((entity, reader.IsDBNull(1) ? null : reader.GetGuid(1), reader.IsDBNull(5) ? null : reader.GetGuid(5), reader.IsDBNull(14) ? null : reader.GetGuid(14)));
        }
    }
}
