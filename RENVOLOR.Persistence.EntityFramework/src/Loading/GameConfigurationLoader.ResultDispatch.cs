/*
 * Turns the result sets of one combined configuration query into entity objects. ReadResultAsync
 * takes the zero-based position of the current result set and hands the reader to the matching
 * reader method. Positions 0 to 74 fill maps keyed by entity id and row lists that carry each
 * entity's nullable foreign-key ids, while positions 75 to 86 fill lists of id pairs. All of these
 * are fields shared across the partial class, so the caller must move the reader to each result
 * set in the query's statement order and pass the matching index. IsEnabled lets an AppContext
 * switch turn the loader off.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.Persistence.EntityFramework;

namespace RENVOLOR.Persistence.EntityFramework.Loading;
using RENVOLOR.Persistence.EntityFramework.Model;

internal sealed partial class GameConfigurationLoader
{
    /// <summary>
    /// AppContext looks the switch up by this exact name, so it can be set through runtime
    /// configuration or AppContext.SetSwitch before IsEnabled is read.
    /// </summary>
    public const string DisableSwitch = "RENVOLOR.Persistence.DisableGameConfigurationLoader";

    /// <summary>
    /// Only an explicit true turns the loader off. An unset switch makes TryGetSwitch return false,
    /// so the first operand is true; a switch set to false makes the second operand true; a switch
    /// set to true makes both operands false.
    /// </summary>
    public static bool IsEnabled =>
        !AppContext.TryGetSwitch(DisableSwitch, out var disabled) || !disabled;

    /// <summary>
    /// Reads a two-column link table: column 0 goes into LeftId and column 1 into RightId. Neither
    /// column is checked for NULL, so a NULL id throws. Duplicate pairs are all kept, because the
    /// list does no lookup.
    /// </summary>
    private static async ValueTask ReadJoinAsync(
        DbDataReader reader,
        List<(Guid LeftId, Guid RightId)> rows,
        CancellationToken cancellationToken)
    {
        // Reads to the end of the current result set only; moving on to the next set is the
        // caller's job.
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            // Pairs are appended in the order the query returns them. Nothing here removes an
            // earlier pair with the same ids.
            rows.Add((
                reader.GetGuid(0),
                reader.GetGuid(1)));
        }
    }

    /// <summary>
    /// Dispatches one result set from the combined query to the correct materializer.
    /// </summary>
    private async ValueTask ReadResultAsync(
        int statementIndex,
        DbDataReader reader,
        CancellationToken cancellationToken)
    {
        // Each case number must equal the position of its statement in the combined query. If the
        // statements are reordered without renumbering, rows reach a method whose column ordinals
        // do not fit, which either throws on a type mismatch or stores wrong values.
        switch (statementIndex)
        {
            // The game configuration set comes first; its rows hold the ids that link to the cash
            // shop, castle siege and duel configuration sets read at positions 2, 5 and 17.
            case 0:
                await ReadGameConfigurationAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 1:
                await ReadAttributeDefinitionAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 2:
                await ReadCashShopConfigurationAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 3:
                await ReadCashShopPackageAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 4:
                await ReadCashShopProductAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 5:
                await ReadCastleSiegeConfigurationAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 6:
                await ReadCastleSiegeZoneDefinitionAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 7:
                await ReadCastleSiegeUpgradeDefinitionAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 8:
                await ReadCastleSiegeNpcDefinitionAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 9:
                await ReadCastleSiegeStateScheduleEntryAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 10:
                await ReadCharacterClassAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 11:
                await ReadAttributeRelationshipAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 12:
                await ReadConstValueAttributeAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 13:
                await ReadSkillComboDefinitionAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 14:
                await ReadSkillComboStepAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 15:
                await ReadStatAttributeDefinitionAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 16:
                await ReadDropItemGroupAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 17:
                await ReadDuelConfigurationAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 18:
                await ReadDuelAreaAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 19:
                await ReadItemLevelBonusTableAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 20:
                await ReadLevelBonusAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 21:
                await ReadItemOptionCombinationBonusAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 22:
                await ReadPowerUpDefinitionAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 23:
                await ReadPowerUpDefinitionValueAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 24:
                await ReadCombinationBonusRequirementAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 25:
                await ReadItemOptionDefinitionAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 26:
                await ReadIncreasableItemOptionAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 27:
                await ReadItemOptionOfLevelAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 28:
                await ReadItemOptionTypeAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 29:
                await ReadItemPriceDefinitionAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 30:
                await ReadItemLevelPriceAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 31:
                await ReadItemDefinitionAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 32:
                await ReadItemBasePowerUpDefinitionAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 33:
                await ReadItemDropItemGroupAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 34:
                await ReadAttributeRequirementAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 35:
                await ReadItemSetGroupAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 36:
                await ReadItemOfItemSetAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 37:
                await ReadItemSlotTypeAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 38:
                await ReadItemStatProfileAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 39:
                await ReadItemRequirementFormulaAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 40:
                await ReadItemStatTermsAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 41:
                await ReadJewelMixAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 42:
                await ReadMagicEffectDefinitionAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 43:
                await ReadGameMapDefinitionAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 44:
                await ReadBattleZoneDefinitionAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 45:
                await ReadRectangleAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 46:
                await ReadEnterGateAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 47:
                await ReadExitGateAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 48:
                await ReadMonsterSpawnAreaAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 49:
                await ReadGameMapTerrainVariantAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 50:
                await ReadMasterSkillRootAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 51:
                await ReadMiniGameDefinitionAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 52:
                await ReadMiniGameChangeEventAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 53:
                await ReadMiniGameTerrainChangeAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 54:
                await ReadMiniGameRewardAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 55:
                await ReadMiniGameSpawnWaveAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 56:
                await ReadMonsterDefinitionAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 57:
                await ReadMonsterAttributeAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 58:
                await ReadBuffAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 59:
                await ReadItemCraftingAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 60:
                await ReadSimpleCraftingSettingsAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 61:
                await ReadItemCraftingRequiredItemAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 62:
                await ReadItemCraftingResultItemAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 63:
                await ReadItemStorageAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 64:
                await ReadItemAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 65:
                await ReadItemOptionLinkAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 66:
                await ReadQuestDefinitionAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 67:
                await ReadQuestItemRequirementAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 68:
                await ReadQuestMonsterKillRequirementAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 69:
                await ReadQuestRewardAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 70:
                await ReadPlugInConfigurationAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 71:
                await ReadSkillAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 72:
                await ReadAreaSkillSettingsAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 73:
                await ReadMasterSkillDefinitionAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 74:
                await ReadWarpInfoAsync(reader, cancellationToken).ConfigureAwait(false);
                break;
            case 75:
                // From position 75 on, every result set is a two-column link table. All of them
                // share ReadJoinAsync and differ only in the list that receives the pairs.
                await ReadJoinAsync(reader, _DropItemGroupItemDefinitionRows, cancellationToken).ConfigureAwait(false);
                break;
            case 76:
                await ReadJoinAsync(reader, _ItemDefinitionItemOptionDefinitionRows, cancellationToken).ConfigureAwait(false);
                break;
            case 77:
                await ReadJoinAsync(reader, _ItemDefinitionItemSetGroupRows, cancellationToken).ConfigureAwait(false);
                break;
            case 78:
                await ReadJoinAsync(reader, _ItemDefinitionCharacterClassRows, cancellationToken).ConfigureAwait(false);
                break;
            case 79:
                await ReadJoinAsync(reader, _ItemDropItemGroupItemDefinitionRows, cancellationToken).ConfigureAwait(false);
                break;
            case 80:
                await ReadJoinAsync(reader, _GameMapDefinitionDropItemGroupRows, cancellationToken).ConfigureAwait(false);
                break;
            case 81:
                await ReadJoinAsync(reader, _MonsterDefinitionDropItemGroupRows, cancellationToken).ConfigureAwait(false);
                break;
            case 82:
                await ReadJoinAsync(reader, _ItemCraftingRequiredItemItemDefinitionRows, cancellationToken).ConfigureAwait(false);
                break;
            case 83:
                await ReadJoinAsync(reader, _ItemCraftingRequiredItemItemOptionTypeRows, cancellationToken).ConfigureAwait(false);
                break;
            case 84:
                await ReadJoinAsync(reader, _ItemItemOfItemSetRows, cancellationToken).ConfigureAwait(false);
                break;
            case 85:
                await ReadJoinAsync(reader, _SkillCharacterClassRows, cancellationToken).ConfigureAwait(false);
                break;
            case 86:
                // Position 86 is the last one handled, so the combined query must produce exactly
                // 87 result sets for every one of them to be read.
                await ReadJoinAsync(reader, _MasterSkillDefinitionSkillRows, cancellationToken).ConfigureAwait(false);
                break;
            // Any other index throws. For example, 87 would arrive if the query gained a statement
            // without a case here, and so would a negative index.
            default:
                throw new ArgumentOutOfRangeException(nameof(statementIndex));
        }
    }

    /// <summary>
    /// Fills _GameConfiguration and _GameConfigurationRows. Columns 3, 4 and 9 are read twice, once
    /// onto the entity and once into the row tuple, and both reads use the same NULL check.
    /// </summary>
    private async ValueTask ReadGameConfigurationAsync(
        DbDataReader reader,
        CancellationToken cancellationToken)
    {
        // Runs once per remaining row; an empty result set leaves both collections unchanged.
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            // Several small counts stored as Int16 are narrowed to byte, while MaximumLevel and
            // MaximumMasterLevel keep the Int16. The TimeSpan columns 16 and 30 and the plain
            // numeric and boolean columns have no NULL check. Only the five string and id columns
            // may be NULL.
            var entity =
            new GameConfiguration
            {
                Id = reader.GetGuid(0),
                AncientDropLevelBonus = (byte)reader.GetInt16(1),
                AreaSkillHitsPlayer = reader.GetBoolean(2),
                CashShopConfigurationId = reader.IsDBNull(3) ? null : reader.GetGuid(3),
                CastleSiegeConfigurationId = reader.IsDBNull(4) ? null : reader.GetGuid(4),
                CharacterNameRegex = reader.IsDBNull(5) ? null : reader.GetString(5),
                ClampMoneyOnPickup = reader.GetBoolean(6),
                DamagePerOneItemDurability = reader.GetDouble(7),
                DamagePerOnePetDurability = reader.GetDouble(8),
                DuelConfigurationId = reader.IsDBNull(9) ? null : reader.GetGuid(9),
                ExcellentDropLevelBonus = (byte)reader.GetInt16(10),
                ExcellentItemDropLevelDelta = (byte)reader.GetInt16(11),
                ExperienceFormula = reader.IsDBNull(12) ? null : reader.GetString(12),
                ExperienceRate = reader.GetFloat(13),
                HitsPerOneItemDurability = reader.GetDouble(14),
                InfoRange = (byte)reader.GetInt16(15),
                ItemDropDuration = reader.GetFieldValue<TimeSpan>(16),
                LetterSendPrice = reader.GetInt32(17),
                MasterExperienceFormula = reader.IsDBNull(18) ? null : reader.GetString(18),
                MasterExperienceRate = reader.GetFloat(19),
                MaximumCharactersPerAccount = (byte)reader.GetInt16(20),
                MaximumInventoryMoney = reader.GetInt32(21),
                MaximumItemOptionLevelDrop = (byte)reader.GetInt16(22),
                MaximumLetters = reader.GetInt32(23),
                MaximumLevel = reader.GetInt16(24),
                MaximumMasterLevel = reader.GetInt16(25),
                MaximumPartySize = (byte)reader.GetInt16(26),
                MaximumPasswordLength = reader.GetInt32(27),
                MaximumVaultMoney = reader.GetInt32(28),
                MinimumMonsterLevelForMasterExperience = (byte)reader.GetInt16(29),
                MoneyDropDuration = reader.GetFieldValue<TimeSpan>(30),
                PreventExperienceOverflow = reader.GetBoolean(31),
                RecoveryInterval = reader.GetInt32(32),
                ShouldDropMoney = reader.GetBoolean(33),
            };
            // A second row with the same id replaces the first in the map but still adds its own
            // tuple below.
            _GameConfiguration[entity.Id] = entity;
            // Tuple order: entity, then cash shop configuration id (column 3), castle siege
            // configuration id (column 4), duel configuration id (column 9), which matches the
            // order of the Id properties set above.
            _GameConfigurationRows.Add((
                entity,
                reader.IsDBNull(3) ? null : reader.GetGuid(3),
                reader.IsDBNull(4) ? null : reader.GetGuid(4),
                reader.IsDBNull(9) ? null : reader.GetGuid(9)));
        }
    }

    /// <summary>
    /// Column 3 is never set on the entity and is kept only as the tuple's second element.
    /// MaximumValue becomes null when column 4 is NULL; otherwise it holds the float, for example
    /// 255.5.
    /// </summary>
    private async ValueTask ReadAttributeDefinitionAsync(
        DbDataReader reader,
        CancellationToken cancellationToken)
    {
        // Reads to the end of the current result set.
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            // Description and Designation may be NULL and then stay null on the entity. Column 0
            // has no NULL check, so a row without an id throws.
            var entity =
            new AttributeDefinition
            {
                Id = reader.GetGuid(0),
                Description = reader.IsDBNull(1) ? null : reader.GetString(1),
                Designation = reader.IsDBNull(2) ? null : reader.GetString(2),
                MaximumValue = reader.IsDBNull(4) ? null : reader.GetFloat(4),
            };
            // Keyed by id, so a later duplicate id replaces the earlier entity here, while the
            // list keeps both rows.
            _AttributeDefinition[entity.Id] = entity;
            _AttributeDefinitionRows.Add((
                entity,
                reader.IsDBNull(3) ? null : reader.GetGuid(3)));
        }
    }

    /// <summary>
    /// Fills the cash shop configuration map and list. These rows carry no foreign-key columns.
    /// </summary>
    private async ValueTask ReadCashShopConfigurationAsync(
        DbDataReader reader,
        CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            // All six Int16 columns are read without NULL checks, so a NULL in any of them throws
            // instead of producing a default value.
            var entity =
            new CashShopConfiguration
            {
                Id = reader.GetGuid(0),
                BannerSaleZone = reader.GetInt16(1),
                BannerYear = reader.GetInt16(2),
                BannerYearId = reader.GetInt16(3),
                ScriptSaleZone = reader.GetInt16(4),
                ScriptYear = reader.GetInt16(5),
                ScriptYearId = reader.GetInt16(6),
            };
            _CashShopConfiguration[entity.Id] = entity;
            // The list holds only the entity, since there are no foreign keys to carry alongside
            // it.
            _CashShopConfigurationRows.Add(entity);
        }
    }

    /// <summary>
    /// Column 1 is skipped on the entity and stored only as the tuple's last element, after the
    /// item definition id from column 3.
    /// </summary>
    private async ValueTask ReadCashShopProductAsync(
        DbDataReader reader,
        CancellationToken cancellationToken)
    {
        // Reads to the end of the current result set.
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            // Duration must be a non-NULL TimeSpan column. ItemLevel is narrowed from Int16, so in
            // an unchecked context a stored 260 becomes 4.
            var entity =
            new CashShopProduct
            {
                Id = reader.GetGuid(0),
                Duration = reader.GetFieldValue<TimeSpan>(2),
                ItemDefinitionId = reader.IsDBNull(3) ? null : reader.GetGuid(3),
                ItemLevel = (byte)reader.GetInt16(4),
                Price = reader.GetInt32(5),
                PriceSequence = reader.GetInt32(6),
                ProductSequence = reader.GetInt32(7),
                Quantity = reader.GetInt32(8),
            };
            _CashShopProduct[entity.Id] = entity;
            // Tuple order is entity, column 3 id, column 1 id, which is not column order, so code
            // reading these tuples must follow this order.
            _CashShopProductRows.Add((
                entity,
                reader.IsDBNull(3) ? null : reader.GetGuid(3),
                reader.IsDBNull(1) ? null : reader.GetGuid(1)));
        }
    }

    /// <summary>
    /// Fills the castle siege configuration map and list. Six nullable id columns are copied both
    /// onto the entity and into the tuple.
    /// </summary>
    private async ValueTask ReadCastleSiegeConfigurationAsync(
        DbDataReader reader,
        CancellationToken cancellationToken)
    {
        // Reads to the end of the current result set.
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            // Numeric columns such as prices, scores and minimum counts have no NULL check. Only
            // SignOfLordItemLevel is narrowed to byte.
            var entity =
            new CastleSiegeConfiguration
            {
                Id = reader.GetGuid(0),
                AttackRespawnAreaId = reader.IsDBNull(1) ? null : reader.GetGuid(1),
                CastleSiegeMapDefinitionId = reader.IsDBNull(2) ? null : reader.GetGuid(2),
                CrownHoldTimeSeconds = reader.GetInt32(3),
                DefenseRespawnAreaId = reader.IsDBNull(4) ? null : reader.GetGuid(4),
                Enabled = reader.GetBoolean(5),
                GateBuyPrice = reader.GetInt32(6),
                GateRepairCostPerHealthPoint = reader.GetInt32(7),
                GuildScoreCastleSiege = reader.GetInt32(8),
                GuildScoreCastleSiegeMembers = reader.GetInt32(9),
                LandOfTrialsMapDefinitionId = reader.IsDBNull(10) ? null : reader.GetGuid(10),
                MaxAttackingGuilds = reader.GetInt32(11),
                ParticipantRewardMinSeconds = reader.GetInt32(12),
                RegisterMinLevel = reader.GetInt32(13),
                RegisterMinMembers = reader.GetInt32(14),
                RepairCostPerUpgradeLevel = reader.GetInt32(15),
                RewardItemDefinitionId = reader.IsDBNull(16) ? null : reader.GetGuid(16),
                SignOfLordItemDefinitionId = reader.IsDBNull(17) ? null : reader.GetGuid(17),
                SignOfLordItemLevel = (byte)reader.GetInt16(18),
                StatueBuyPrice = reader.GetInt32(19),
                StatueRepairCostPerHealthPoint = reader.GetInt32(20),
            };
            // A duplicate id replaces the earlier entity in the map; the list below keeps both
            // rows.
            _CastleSiegeConfiguration[entity.Id] = entity;
            // Tuple order follows column order 1, 2, 4, 10, 16, 17, which is the order of the Id
            // properties set on the entity: attack respawn area, castle siege map, defense respawn
            // area, land of trials map, reward item, sign of lord item.
            _CastleSiegeConfigurationRows.Add((
                entity,
                reader.IsDBNull(1) ? null : reader.GetGuid(1),
                reader.IsDBNull(2) ? null : reader.GetGuid(2),
                reader.IsDBNull(4) ? null : reader.GetGuid(4),
                reader.IsDBNull(10) ? null : reader.GetGuid(10),
                reader.IsDBNull(16) ? null : reader.GetGuid(16),
                reader.IsDBNull(17) ? null : reader.GetGuid(17)));
        }
    }

    /// <summary>
    /// Columns 1 and 2 are never set on the entity and exist only in the tuple. The four
    /// coordinates come from columns 3 to 6.
    /// </summary>
    private async ValueTask ReadCastleSiegeZoneDefinitionAsync(
        DbDataReader reader,
        CancellationToken cancellationToken)
    {
        // Reads to the end of the current result set.
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            // Each coordinate is an Int16 narrowed to byte. Within 0 to 255 the value is kept, for
            // example 120 stays 120; in an unchecked context -1 becomes 255.
            var entity =
            new CastleSiegeZoneDefinition
            {
                Id = reader.GetGuid(0),
                X1 = (byte)reader.GetInt16(3),
                X2 = (byte)reader.GetInt16(4),
                Y1 = (byte)reader.GetInt16(5),
                Y2 = (byte)reader.GetInt16(6),
            };
            // Keyed by id, so a later duplicate id replaces the earlier zone in the map.
            _CastleSiegeZoneDefinition[entity.Id] = entity;
            // Tuple order is entity, column 1 id, column 2 id; either id is null when its column
            // is NULL.
            _CastleSiegeZoneDefinitionRows.Add((
                entity,
                reader.IsDBNull(1) ? null : reader.GetGuid(1),
                reader.IsDBNull(2) ? null : reader.GetGuid(2)));
        }
    }
}
