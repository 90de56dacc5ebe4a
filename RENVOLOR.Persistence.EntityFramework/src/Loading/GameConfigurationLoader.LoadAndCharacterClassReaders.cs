/*
 * Loads game configuration entities by sending every SQL text in Statements as one DbBatch and
 * passing each result set, in statement order, to ReadResultAsync along with its index. Each
 * per-entity reader here builds one new entity per row, stores it in a dictionary keyed by its
 * Guid, and adds a tuple of the entity and its nullable reference ids to a row list. Fixup runs
 * only after every result set has been read, and the configurations are then returned as a list.
 * Column ordinals are fixed in each reader, so they must match the column order of the matching
 * statement.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Interfaces;

namespace RENVOLOR.Persistence.EntityFramework.Loading
{
    using RENVOLOR.Persistence.EntityFramework.Model;

    internal sealed partial class GameConfigurationLoader
    {
        // Executes all statements as one batch and reads the result sets in the same order as Statements.
        public async ValueTask<IReadOnlyList<GameConfiguration>> LoadAsync(DbConnection connection, CancellationToken cancellationToken)
        {
            // The batch is declared for the whole method, so it is disposed only after the reader
            // block below has already closed its reader.
            await using var batch = connection.CreateBatch();
            foreach (var statement in Statements)
            {
                var command = batch.CreateBatchCommand();
                command.CommandText = statement;
                batch.BatchCommands.Add(command);
            }

            await using (var reader = await batch.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false))
            {
                // The reader starts on the first result set, so NextResultAsync is called only
                // from index 1 on; with three statements it is called twice.
                for (var statementIndex = 0; statementIndex < Statements.Length; statementIndex++)
                {
                    if (statementIndex > 0 && !await reader.NextResultAsync(cancellationToken).ConfigureAwait(false))
                    {
                        // If the provider returns fewer result sets than there are statements,
                        // loading stops here and ReadResultAsync never sees a result set that
                        // belongs to another statement.
                        throw new InvalidOperationException($"The result of statement {statementIndex} is missing.");
                    }

                    await ReadResultAsync(statementIndex, reader, cancellationToken).ConfigureAwait(false);
                }
            }

            // Fixup runs after the reader is disposed, so it sees every entity from every result
            // set, whatever order they were read in.
            Fixup();
            // ToList hands the caller a new list rather than LoadedGameConfigurations itself.
            return LoadedGameConfigurations.ToList();
        }

        // CashShopPackage
        private async ValueTask ReadCashShopPackageAsync(DbDataReader reader, CancellationToken cancellationToken)
        {
            while (await reader.ReadAsync(cancellationToken)
                .ConfigureAwait(false))
            {
                var entity = new CashShopPackage();
                entity.Id = reader.GetGuid(0);
                // The int is cast to the enum without a range check, so a number with no named
                // member is kept as it is.
                entity.CoinType = (CashShopCoinType)reader.GetInt32(2);
                entity.IsBundle = reader.GetBoolean(3);
                entity.IsForSale = reader.GetBoolean(4);
                entity.IsGiftable = reader.GetBoolean(5);
                // A NULL name leaves the property at its default instead of wrapping a null
                // string.
                entity.Name = reader.IsDBNull(6) ? default : new LocalizedString(reader.GetString(6));
                entity.PackageSequence = reader.GetInt32(7);
                entity.Price = reader.GetInt32(8);
                // If an id appears twice, the later row replaces the earlier one in the
                // dictionary, but both rows are still added to the row list.
                _CashShopPackage[entity.Id] = entity;
                // Column 1 is not set on the entity; its nullable Guid is kept only in the row
                // tuple.
                _CashShopPackageRows.Add((entity,
                    reader.IsDBNull(1) ? null : reader.GetGuid(1)));
            }
        }

        // CastleSiegeNpcDefinition (children nested under GameConfiguration)
        private async ValueTask ReadCastleSiegeNpcDefinitionAsync(DbDataReader reader, CancellationToken cancellationToken)
        {
            while (await reader.ReadAsync(cancellationToken)
                .ConfigureAwait(false))
            {
                var entity = new CastleSiegeNpcDefinition();
                entity.Id = reader.GetGuid(0);
                // The smallint is narrowed to byte before the enum cast; in an unchecked context a
                // stored 300 becomes 44.
                entity.DefaultSide = (CastleSiegeJoinSide)(byte)reader.GetInt16(2);
                entity.Direction = (Direction)reader.GetInt32(3);
                entity.InstanceId = (byte)reader.GetInt16(4);
                entity.IsPersistedToDatabase = reader.GetBoolean(5);
                entity.MonsterDefinitionId = reader.GetGuid(6);
                entity.SpawnX = (byte)reader.GetInt16(7);
                entity.SpawnY = (byte)reader.GetInt16(8);
                _CastleSiegeNpcDefinition[entity.Id] = entity;
                // The tuple keeps column 6 and then column 1, in that order.
                _CastleSiegeNpcDefinitionRows.Add((entity,
                    reader.IsDBNull(6) ? null : reader.GetGuid(6),
                    reader.IsDBNull(1) ? null : reader.GetGuid(1)));
            }
        }

        // CastleSiegeStateScheduleEntry (children nested under GameConfiguration)
        private async ValueTask ReadCastleSiegeStateScheduleEntryAsync(DbDataReader reader, CancellationToken cancellationToken)
        {
            while (await reader.ReadAsync(cancellationToken)
                .ConfigureAwait(false))
            {
                var entity = new CastleSiegeStateScheduleEntry();
                entity.Id = reader.GetGuid(0);
                // The stored int follows System.DayOfWeek numbering, where 0 is Sunday and 6 is
                // Saturday.
                entity.DayOfWeek = (DayOfWeek)reader.GetInt32(2);
                entity.Hour = (byte)reader.GetInt16(3);
                entity.Minute = (byte)reader.GetInt16(4);
                entity.State = (CastleSiegeState)(byte)reader.GetInt16(5);
                _CastleSiegeStateScheduleEntry[entity.Id] = entity;
                _CastleSiegeStateScheduleEntryRows.Add((entity,
                    reader.IsDBNull(1) ? null : reader.GetGuid(1)));
            }
        }

        // CharacterClass
        private async ValueTask ReadCharacterClassAsync(DbDataReader reader, CancellationToken cancellationToken)
        {
            while (await reader.ReadAsync(cancellationToken)
                .ConfigureAwait(false))
            {
                var entity = new CharacterClass();
                entity.Id = reader.GetGuid(0);
                // In this table column 1 holds a flag, so its ordinals are laid out differently
                // from the readers above.
                entity.CanGetCreated = reader.GetBoolean(1);
                // Optional id properties are assigned only when the column is not NULL, so
                // otherwise they keep their default value.
                if (!reader.IsDBNull(2))
                    entity.ComboDefinitionId = reader.GetGuid(2);
                entity.CreationAllowedFlag = (byte)reader.GetInt16(3);
                entity.FruitCalculation = (FruitCalculationStrategy)reader.GetInt32(4);
                if (!reader.IsDBNull(6))
                    entity.HomeMapId = reader.GetGuid(6);
                entity.IntroducedIn = (GameVersion)reader.GetInt32(7);
                entity.IsActive = reader.GetBoolean(8);
                entity.IsMasterClass = reader.GetBoolean(9);
                entity.LevelRequirementByCreation = reader.GetInt16(10);
                entity.LevelWarpRequirementReductionPercent = reader.GetInt32(11);
                entity.Name = reader.IsDBNull(12) ? default : new LocalizedString(reader.GetString(12));
                if (!reader.IsDBNull(13))
                    entity.NextGenerationClassId = reader.GetGuid(13);
                entity.Number = (byte)reader.GetInt16(14);
                _CharacterClass[entity.Id] = entity;
                // The tuple order is columns 2, 6, 13, then 5, which is not their column order;
                // column 5 is never set on the entity and appears only here.
                _CharacterClassRows.Add((entity,
                    reader.IsDBNull(2) ? null : reader.GetGuid(2),
                    reader.IsDBNull(6) ? null : reader.GetGuid(6),
                    reader.IsDBNull(13) ? null : reader.GetGuid(13),
                    reader.IsDBNull(5) ? null : reader.GetGuid(5)));
            }
        }

        // DropItemGroup (children nested under GameConfiguration)
        private async ValueTask ReadDropItemGroupAsync(DbDataReader reader, CancellationToken cancellationToken)
        {
            while (await reader.ReadAsync(cancellationToken)
                .ConfigureAwait(false))
            {
                var entity = new DropItemGroup();
                entity.Id = reader.GetGuid(0);
                // Chance is read as a double, while ExcellentOptionsAddChance below is read as a
                // float and only when not NULL.
                entity.Chance = reader.GetDouble(1);
                entity.Description = reader.IsDBNull(2) ? default : new LocalizedString(reader.GetString(2));
                if (!reader.IsDBNull(3))
                    entity.ExcellentOptionsAddChance = reader.GetFloat(3);
                if (!reader.IsDBNull(4))
                    entity.ExcellentOptionsMaximumOptionsPerItem = reader.GetInt32(4);
                if (!reader.IsDBNull(6))
                    entity.ItemLevel = (byte)reader.GetInt16(6);
                entity.ItemType = (SpecialItemType)reader.GetInt32(7);
                if (!reader.IsDBNull(8))
                    entity.MaximumMonsterLevel = (byte)reader.GetInt16(8);
                if (!reader.IsDBNull(9))
                    entity.MinimumMonsterLevel = (byte)reader.GetInt16(9);
                if (!reader.IsDBNull(10))
                    entity.MonsterId = reader.GetGuid(10);
                _DropItemGroup[entity.Id] = entity;
                // Column 10 appears both as MonsterId and in the tuple; column 5 is kept only in
                // the tuple.
                _DropItemGroupRows.Add((entity,
                    reader.IsDBNull(10) ? null : reader.GetGuid(10),
                    reader.IsDBNull(5) ? null : reader.GetGuid(5)));
            }
        }
    }
}
