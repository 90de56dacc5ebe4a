/*
 * Turns the rows of five result sets into mini-game change event, mini-game definition, mini-game
 * spawn wave, monster definition and quest definition model objects. Each reader method walks its
 * DbDataReader to the end and builds one model per row from fixed column ordinals. It stores each
 * model in a dictionary keyed by its Id and appends a tuple of the model and nullable key columns
 * to a matching row list. Some of those tuple keys come from columns the model initializer never
 * reads, so the row lists are the only place they survive. The caller must hand each method a
 * reader positioned on a result set whose columns match the ordinals used here.
 */
using System;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.Interfaces;

namespace RENVOLOR.Persistence.EntityFramework.Loading;

internal sealed partial class GameConfigurationLoader
{
    /// <summary>
    /// Reads column ordinals 0 to 10 but skips column 4 in the initializer; that column only ends
    /// up as the last element of the row tuple.
    /// </summary>
    private async ValueTask ReadMiniGameChangeEventAsync(
        DbDataReader reader,
        CancellationToken cancellationToken)
    {
        // ConfigureAwait(false) lets each read resume without the captured context. The loop ends
        // when ReadAsync returns false, so an empty result set adds nothing.
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var definition = new Model.MiniGameChangeEvent
            {
                Id = reader.GetGuid(0),
                Description = reader.IsDBNull(1) ? default : new LocalizedString(reader.GetString(1)),
                Index = reader.GetInt32(2),
                Message = reader.IsDBNull(3) ? default : new LocalizedString(reader.GetString(3)),
                MinimumTargetLevel = reader.IsDBNull(5) ? default(short?) : reader.GetInt16(5),
                MultiplyKillsByPlayers = reader.GetBoolean(6),
                NumberOfKills = reader.GetInt16(7),
                SpawnAreaId = reader.IsDBNull(8) ? default(Guid?) : reader.GetGuid(8),
                Target = (DataModel.Configuration.KillTarget)reader.GetInt32(9),
                TargetDefinitionId = reader.IsDBNull(10) ? default(Guid?) : reader.GetGuid(10),
            };

            // Indexer assignment means a repeated Id replaces the earlier dictionary entry, while
            // the row list below still gets one tuple per row, so both copies are kept there.
            _MiniGameChangeEvent[definition.Id] = definition;
            // The tuple holds the spawn area key (8), the target definition key (10) and column 4,
            // read again from the reader so they stay available with the row.
            _MiniGameChangeEventRows.Add((definition, reader.IsDBNull(8) ? default(Guid?) : reader.GetGuid(8),
                reader.IsDBNull(10) ? default(Guid?) : reader.GetGuid(10),
                reader.IsDBNull(4) ? default(Guid?) : reader.GetGuid(4)));
        }
    }

    /// <summary>
    /// Column 9 is left out of the initializer and appears only as the fourth key in the row tuple.
    /// The three time spans come from ordinals 4, 7 and 10 through GetFieldValue.
    /// </summary>
    private async ValueTask ReadMiniGameDefinitionAsync(
        DbDataReader reader,
        CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            // Enum casts accept any integer, so an unknown stored number becomes an enum value
            // with no named member rather than an error. GameLevel narrows an Int16 to byte; in an
            // unchecked context only the low eight bits remain, so a stored 300 would become 44.
            var definition = new Model.MiniGameDefinition
            {
                Id = reader.GetGuid(0),
                AllowParty = reader.GetBoolean(1),
                ArePlayerKillersAllowedToEnter = reader.GetBoolean(2),
                Description = reader.IsDBNull(3) ? default : new LocalizedString(reader.GetString(3)),
                EnterDuration = reader.GetFieldValue<TimeSpan>(4),
                EntranceFee = reader.GetInt32(5),
                EntranceId = reader.IsDBNull(6) ? default(Guid?) : reader.GetGuid(6),
                ExitDuration = reader.GetFieldValue<TimeSpan>(7),
                FreeTicketItemId = reader.IsDBNull(8) ? default(Guid?) : reader.GetGuid(8),
                GameDuration = reader.GetFieldValue<TimeSpan>(10),
                GameLevel = (byte)reader.GetInt16(11),
                IntroducedIn = (DataModel.Configuration.GameVersion)reader.GetInt32(12),
                IsActive = reader.GetBoolean(13),
                MapCreationPolicy = (DataModel.Configuration.MiniGameMapCreationPolicy)reader.GetInt32(14),
                MaximumCharacterLevel = reader.GetInt32(15),
                MaximumPlayerCount = reader.GetInt32(16),
                MaximumSpecialCharacterLevel = reader.GetInt32(17),
                MinimumCharacterLevel = reader.GetInt32(18),
                MinimumPlayerCount = reader.GetInt32(19),
                MinimumSpecialCharacterLevel = reader.GetInt32(20),
                Name = reader.IsDBNull(21) ? default : new LocalizedString(reader.GetString(21)),
                RequiresMasterClass = reader.GetBoolean(22),
                SaveRankingStatistics = reader.GetBoolean(23),
                TicketItemId = reader.IsDBNull(24) ? default(Guid?) : reader.GetGuid(24),
                TicketItemLevel = reader.GetInt32(25),
                Type = (DataModel.Configuration.MiniGameType)reader.GetInt32(26),
            };

            _MiniGameDefinition[definition.Id] = definition;
            // Tuple order is entrance (6), free ticket item (8), ticket item (24), then the
            // otherwise unread column 9.
            _MiniGameDefinitionRows.Add((definition, reader.IsDBNull(6) ? default(Guid?) : reader.GetGuid(6),
                reader.IsDBNull(8) ? default(Guid?) : reader.GetGuid(8),
                reader.IsDBNull(24) ? default(Guid?) : reader.GetGuid(24),
                reader.IsDBNull(9) ? default(Guid?) : reader.GetGuid(9)));
        }
    }

    /// <summary>
    /// Column 4 is the one key not set on the spawn wave, and it is stored only as the second tuple
    /// element. WaveNumber narrows Int16 to byte like the other byte fields.
    /// </summary>
    private async ValueTask ReadMiniGameSpawnWaveAsync(
        DbDataReader reader,
        CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var definition = new Model.MiniGameSpawnWave
            {
                Id = reader.GetGuid(0),
                Description = reader.IsDBNull(1) ? default : new LocalizedString(reader.GetString(1)),
                EndTime = reader.GetFieldValue<TimeSpan>(2),
                Message = reader.IsDBNull(3) ? default : new LocalizedString(reader.GetString(3)),
                StartTime = reader.GetFieldValue<TimeSpan>(5),
                WaveNumber = (byte)reader.GetInt16(6),
            };

            _MiniGameSpawnWave[definition.Id] = definition;
            _MiniGameSpawnWaveRows.Add((definition, reader.IsDBNull(4) ? default(Guid?) : reader.GetGuid(4)));
        }
    }

    /// <summary>
    /// Monster rows skip column 6 in the initializer and pass it through the row tuple after the
    /// attack skill (3) and merchant store (10) keys. AttackRange, Attribute and MoveRange are
    /// narrowed from Int16 to byte.
    /// </summary>
    private async ValueTask ReadMonsterDefinitionAsync(
        DbDataReader reader,
        CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            // default! only silences the nullable analysis for a NULL designation; the property
            // still receives the default value.
            var definition = new Model.MonsterDefinition
            {
                Id = reader.GetGuid(0),
                AttackDelay = reader.GetFieldValue<TimeSpan>(1),
                AttackRange = (byte)reader.GetInt16(2),
                AttackSkillId = reader.IsDBNull(3) ? default(Guid?) : reader.GetGuid(3),
                Attribute = (byte)reader.GetInt16(4),
                Designation = reader.IsDBNull(5) ? default! : new LocalizedString(reader.GetString(5)),
                IntelligenceTypeName = reader.IsDBNull(7) ? default : reader.GetString(7),
                IntroducedIn = (DataModel.Configuration.GameVersion)reader.GetInt32(8),
                IsActive = reader.GetBoolean(9),
                MerchantStoreId = reader.IsDBNull(10) ? default(Guid?) : reader.GetGuid(10),
                MoveDelay = reader.GetFieldValue<TimeSpan>(11),
                MoveRange = (byte)reader.GetInt16(12),
                NpcWindow = (DataModel.Configuration.NpcWindow)reader.GetInt32(13),
                Number = reader.GetInt16(14),
                NumberOfMaximumItemDrops = reader.GetInt32(15),
                ObjectKind = (DataModel.Configuration.NpcObjectKind)reader.GetInt32(16),
                RespawnDelay = reader.GetFieldValue<TimeSpan>(17),
                ViewRange = reader.GetInt16(18),
            };

            _MonsterDefinition[definition.Id] = definition;
            _MonsterDefinitionRows.Add((definition, reader.IsDBNull(3) ? default(Guid?) : reader.GetGuid(3),
                reader.IsDBNull(10) ? default(Guid?) : reader.GetGuid(10),
                reader.IsDBNull(6) ? default(Guid?) : reader.GetGuid(6)));
        }
    }

    /// <summary>
    /// Quest rows keep qualified character (7), quest giver (8) and the unread column 4 in the
    /// tuple; column 4 is absent from the model initializer.
    /// </summary>
    private async ValueTask ReadQuestDefinitionAsync(
        DbDataReader reader,
        CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var definition = new Model.QuestDefinition
            {
                Id = reader.GetGuid(0),
                Group = reader.GetInt16(1),
                MaximumCharacterLevel = reader.GetInt32(2),
                MinimumCharacterLevel = reader.GetInt32(3),
                Name = reader.IsDBNull(5) ? default! : new LocalizedString(reader.GetString(5)),
                Number = reader.GetInt16(6),
                QualifiedCharacterId = reader.IsDBNull(7) ? default(Guid?) : reader.GetGuid(7),
                QuestGiverId = reader.IsDBNull(8) ? default(Guid?) : reader.GetGuid(8),
                RefuseNumber = reader.GetInt16(9),
                Repeatable = reader.GetBoolean(10),
                RequiredStartMoney = reader.GetInt32(11),
                RequiresClientAction = reader.GetBoolean(12),
                StartingNumber = reader.GetInt16(13),
            };

            // As in the other readers, the last row with a given Id wins in the dictionary, and
            // every row is appended to the list.
            _QuestDefinition[definition.Id] = definition;
            _QuestDefinitionRows.Add((definition, reader.IsDBNull(7) ? default(Guid?) : reader.GetGuid(7),
                reader.IsDBNull(8) ? default(Guid?) : reader.GetGuid(8),
                reader.IsDBNull(4) ? default(Guid?) : reader.GetGuid(4)));
        }
    }
}
