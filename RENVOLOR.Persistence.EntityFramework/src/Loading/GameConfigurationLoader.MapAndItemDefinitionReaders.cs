/*
 * Reads configuration rows for maps, item crafting, item definitions, item drop groups, item level
 * bonus tables and item option combination bonuses, turning each row into its model object by
 * column position. Each method advances its reader until no rows remain and creates one object per
 * row. It stores the object in the matching dictionary keyed by its Id, then appends a tuple to
 * the matching row list holding the object plus its nullable foreign key Guids. Column indexes
 * must match the column order of the query that produced each reader; a shifted column would read
 * the wrong field or throw a cast exception.
 */
using System.Data.Common;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Interfaces;
using Microsoft.EntityFrameworkCore;
using System;
using System.Threading;
using System.Threading.Tasks;


namespace RENVOLOR.Persistence.EntityFramework.Loading;
using RENVOLOR.Persistence.EntityFramework.Model;
using DropItemGroup = RENVOLOR.DataModel.Configuration.DropItemGroup;

#pragma warning disable CS1591

internal sealed partial class GameConfigurationLoader
{
    public async ValueTask ReadGameMapDefinitionAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        // The loop ends when ReadAsync returns false, so an empty result adds nothing to either
        // collection; cancellation surfaces as an exception from ReadAsync.
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var r_0 = new GameMapDefinition();
                        // Column 0 has no IsDBNull check, so a null Id makes GetGuid throw and
                        // stops the whole read.
                        r_0.Id = reader.GetGuid(0);
                        // Guarded columns are only assigned when not null, so a null leaves the
                        // property at whatever value the new object already had.
                        if (!reader.IsDBNull(1)) r_0.BattleZoneId = reader.GetGuid(1);
                        r_0.Discriminator = reader.GetInt32(2);
                        r_0.ExpMultiplier = reader.GetDouble(3);
                        // The integer is cast to the enum without a range check, so a number with
                        // no named member is still stored.
                        r_0.IntroducedIn = (GameVersion)reader.GetInt32(5);
                        r_0.IsActive = reader.GetBoolean(6);
                        // A null name becomes the default LocalizedString rather than throwing.
                        r_0.Name = reader.IsDBNull(7) ? default : new LocalizedString(reader.GetString(7));
                        r_0.Number = reader.GetInt16(8);
                        if (!reader.IsDBNull(9)) r_0.SafezoneMapId = reader.GetGuid(9);
                        if (!reader.IsDBNull(10)) r_0.TerrainData = reader.GetFieldValue<byte[]>(10);
            // Assigning through the indexer means a repeated Id replaces the earlier object, while
            // the row list below still receives a tuple for both rows.
            _GameMapDefinition[r_0.Id] = r_0;
            // The tuple holds keys in the order battle zone (column 1), safezone (column 9), then
            // column 4; column 4 is never set on the object, so this tuple is the only place that
            // key is kept.
            _GameMapDefinitionRows.Add((r_0, reader.IsDBNull(1) ? default : (Guid?)reader.GetGuid(1), reader.IsDBNull(9) ? default : (Guid?)reader.GetGuid(9), reader.IsDBNull(4) ? default : (Guid?)reader.GetGuid(4)));
        }
    }
    public async ValueTask ReadItemCraftingAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var r_0 = new ItemCrafting();
                        r_0.Id = reader.GetGuid(0);
                        r_0.ItemCraftingHandlerClassName = reader.GetString(1);
                        r_0.Name = reader.IsDBNull(3) ? default : new LocalizedString(reader.GetString(3));
                        // Narrowing a short to byte in the default unchecked context keeps only
                        // the low 8 bits, so a stored 300 becomes 44.
                        r_0.Number = (byte)reader.GetInt16(4);
                        if (!reader.IsDBNull(5)) r_0.SimpleCraftingSettingsId = reader.GetGuid(5);
            _ItemCrafting[r_0.Id] = r_0;
            // Keys are stored as simple crafting settings (column 5) followed by column 2, which
            // is not assigned to the object and survives only in this tuple.
            _ItemCraftingRows.Add((r_0, reader.IsDBNull(5) ? default : (Guid?)reader.GetGuid(5), reader.IsDBNull(2) ? default : (Guid?)reader.GetGuid(2)));
        }
    }
    public async ValueTask ReadItemDefinitionAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var r_0 = new ItemDefinition();
                        r_0.Id = reader.GetGuid(0);
                        if (!reader.IsDBNull(1)) r_0.ConsumeEffectId = reader.GetGuid(1);
                        // Column 7 is skipped here and read only into the row tuple below.
                        r_0.DropLevel = (byte)reader.GetInt16(2);
                        r_0.DropsFromMonsters = reader.GetBoolean(3);
                        r_0.Durability = (byte)reader.GetInt16(4);
                        r_0.ExcellentBonus = (byte)reader.GetInt16(5);
                        r_0.ExcellentRaisesLevel = reader.GetBoolean(6);
                        r_0.Group = (byte)reader.GetInt16(8);
                        r_0.Height = (byte)reader.GetInt16(9);
                        r_0.IntroducedIn = (GameVersion)reader.GetInt32(10);
                        r_0.IsActive = reader.GetBoolean(11);
                        r_0.IsAmmunition = reader.GetBoolean(12);
                        r_0.IsBoundToCharacter = reader.GetBoolean(13);
                        r_0.IsDroppable = reader.GetBoolean(14);
                        r_0.IsPersonalStoreSellable = reader.GetBoolean(15);
                        r_0.IsQuestItem = reader.GetBoolean(16);
                        r_0.IsRepairable = reader.GetBoolean(17);
                        r_0.IsSellableToNpc = reader.GetBoolean(18);
                        r_0.IsStorable = reader.GetBoolean(19);
                        r_0.IsTradable = reader.GetBoolean(20);
                        if (!reader.IsDBNull(21)) r_0.ItemSlotId = reader.GetGuid(21);
                        // MaximumDropLevel is optional, unlike MaximumItemLevel next to it, which
                        // has no null check and throws on DBNull.
                        if (!reader.IsDBNull(22)) r_0.MaximumDropLevel = (byte)reader.GetInt16(22);
                        r_0.MaximumItemLevel = (byte)reader.GetInt16(23);
                        r_0.MaximumSockets = reader.GetInt32(24);
                        r_0.Name = reader.IsDBNull(25) ? default : new LocalizedString(reader.GetString(25));
                        r_0.Number = reader.GetInt16(26);
                        if (!reader.IsDBNull(27)) r_0.PetExperienceFormula = reader.GetString(27);
                        if (!reader.IsDBNull(28)) r_0.PriceDefinitionId = reader.GetGuid(28);
                        if (!reader.IsDBNull(29)) r_0.SkillId = reader.GetGuid(29);
                        if (!reader.IsDBNull(30)) r_0.StatProfileId = reader.GetGuid(30);
                        r_0.StorageLimitPerCharacter = reader.GetInt32(31);
                        r_0.Value = reader.GetInt32(32);
                        r_0.Width = (byte)reader.GetInt16(33);
            _ItemDefinition[r_0.Id] = r_0;
            // Tuple key order is consume effect (1), item slot (21), price definition (28), skill
            // (29), stat profile (30), then column 7, which the object does not receive.
            _ItemDefinitionRows.Add((r_0, reader.IsDBNull(1) ? default : (Guid?)reader.GetGuid(1), reader.IsDBNull(21) ? default : (Guid?)reader.GetGuid(21), reader.IsDBNull(28) ? default : (Guid?)reader.GetGuid(28), reader.IsDBNull(29) ? default : (Guid?)reader.GetGuid(29), reader.IsDBNull(30) ? default : (Guid?)reader.GetGuid(30), reader.IsDBNull(7) ? default : (Guid?)reader.GetGuid(7)));
        }
    }
    public async ValueTask ReadItemDropItemGroupAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var r_0 = new ItemDropItemGroup();
                        r_0.Id = reader.GetGuid(0);
                        // Chance is read as a double, whereas ExcellentOptionsAddChance in column
                        // 4 is read with GetFloat, so the two columns need matching database
                        // types.
                        r_0.Chance = reader.GetDouble(1);
                        r_0.Description = reader.IsDBNull(2) ? default : new LocalizedString(reader.GetString(2));
                        r_0.DropEffect = (ItemDropEffect)reader.GetInt32(3);
                        if (!reader.IsDBNull(4)) r_0.ExcellentOptionsAddChance = reader.GetFloat(4);
                        if (!reader.IsDBNull(5)) r_0.ExcellentOptionsMaximumOptionsPerItem = reader.GetInt32(5);
                        // Column 6 is skipped in the assignments and kept only in the row tuple.
                        if (!reader.IsDBNull(7)) r_0.ItemLevel = (byte)reader.GetInt16(7);
                        r_0.ItemType = (SpecialItemType)reader.GetInt32(8);
                        r_0.MaximumLevel = (byte)reader.GetInt16(9);
                        if (!reader.IsDBNull(10)) r_0.MaximumMonsterLevel = (byte)reader.GetInt16(10);
                        r_0.MinimumLevel = (byte)reader.GetInt16(11);
                        if (!reader.IsDBNull(12)) r_0.MinimumMonsterLevel = (byte)reader.GetInt16(12);
                        r_0.MoneyAmount = reader.GetInt32(13);
                        if (!reader.IsDBNull(14)) r_0.MonsterId = reader.GetGuid(14);
                        r_0.RequiredCharacterLevel = reader.GetInt16(15);
                        r_0.SourceItemLevel = (byte)reader.GetInt16(16);
            _ItemDropItemGroup[r_0.Id] = r_0;
            // The tuple carries the monster key (column 14) first and column 6 second; a null in
            // either is stored as a null Guid.
            _ItemDropItemGroupRows.Add((r_0, reader.IsDBNull(14) ? default : (Guid?)reader.GetGuid(14), reader.IsDBNull(6) ? default : (Guid?)reader.GetGuid(6)));
        }
    }
    public async ValueTask ReadItemLevelBonusTableAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var r_0 = new ItemLevelBonusTable();
                        r_0.Id = reader.GetGuid(0);
                        r_0.Description = reader.IsDBNull(1) ? default : new LocalizedString(reader.GetString(1));
                        // Column 2 lies between Description and Name but is not assigned to the
                        // object.
                        r_0.Name = reader.IsDBNull(3) ? default : new LocalizedString(reader.GetString(3));
            _ItemLevelBonusTable[r_0.Id] = r_0;
            // The only key kept for a level bonus table is column 2, which is null in the tuple
            // when the column is DBNull.
            _ItemLevelBonusTableRows.Add((r_0, reader.IsDBNull(2) ? default : (Guid?)reader.GetGuid(2)));
        }
    }
    public async ValueTask ReadItemOptionCombinationBonusAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
        {
            var r_0 = new ItemOptionCombinationBonus();
                        r_0.Id = reader.GetGuid(0);
                        r_0.AppliesMultipleTimes = reader.GetBoolean(1);
                        if (!reader.IsDBNull(2)) r_0.BonusId = reader.GetGuid(2);
                        r_0.Description = reader.IsDBNull(3) ? default : new LocalizedString(reader.GetString(3));
                        // Column 4 is skipped here; Number comes from column 5 and has no null
                        // check.
                        r_0.Number = reader.GetInt32(5);
            _ItemOptionCombinationBonus[r_0.Id] = r_0;
            // Keys are stored as the bonus (column 2) followed by column 4, the latter appearing
            // only in this tuple.
            _ItemOptionCombinationBonusRows.Add((r_0, reader.IsDBNull(2) ? default : (Guid?)reader.GetGuid(2), reader.IsDBNull(4) ? default : (Guid?)reader.GetGuid(4)));
        }
    }
}

#pragma warning restore CS1591
