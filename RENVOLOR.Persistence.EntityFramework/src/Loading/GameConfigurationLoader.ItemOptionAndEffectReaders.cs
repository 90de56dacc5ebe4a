/*
 * Each reader method drains one DbDataReader result set, builds one domain object per row, stores
 * it in a per-type dictionary keyed by its Id, and appends that object with its row's nullable
 * foreign-key Guids to a per-type row list. Columns are read by fixed ordinal, so the query behind
 * each reader must return its columns in exactly the order these methods expect. A repeated Id
 * replaces the earlier dictionary entry, but the row list keeps both rows. Because of that, a row
 * list can hold more entries than its dictionary.
 */
#nullable enable

using System;
using System.Collections.Concurrent;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.Interfaces;

namespace RENVOLOR.Persistence.EntityFramework.Loading;
using RENVOLOR.Persistence.EntityFramework.Model;

internal sealed partial class GameConfigurationLoader
{
    /// <summary>
    /// Expects ordinals 0 Id, 1 AddChance, 2 AddsRandomly, 3 nullable game configuration id, 4
    /// MaximumOptionsPerItem and 5 Name. Column 3 is not put on the object; it only goes into the
    /// row tuple.
    /// </summary>
    private async ValueTask ReadItemOptionDefinitionAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        // ReadAsync returns false once the result set is exhausted, so an empty set adds nothing
        // to either collection. ConfigureAwait(false) lets the loop resume on any thread instead
        // of the captured context.
        while (await reader.ReadAsync(cancellationToken: cancellationToken).ConfigureAwait(continueOnCapturedContext: false))
        {
            ItemOptionDefinition item = new ItemOptionDefinition();
            item.Id = reader.GetGuid(0);
            item.AddChance = reader.GetFloat(1);
            item.AddsRandomly = reader.GetBoolean(2);
            item.MaximumOptionsPerItem = reader.GetInt32(4);
            ItemOptionDefinition item2 = item;
            // A NULL name leaves the default LocalizedString rather than wrapping an empty string.
            item2.Name = (reader.IsDBNull(5) ? default(LocalizedString) : new LocalizedString(reader.GetString(5)));
            ItemOptionDefinition itemDefinition = item;
            // The indexer assignment does not throw on a repeated Id; the later row wins in the
            // dictionary.
            this._ItemOptionDefinition[item.Id] = itemDefinition;
            // The configuration id is read after the object is stored, so a NULL here still leaves
            // the object registered, with null in the tuple.
            Guid? gameConfigurationId = ((!reader.IsDBNull(3)) ? reader.GetGuid(3) : null);
            this._ItemOptionDefinitionRows.Add((item, gameConfigurationId));
        }
    }

    /// <summary>
    /// Expects ordinals 0 Id, 1 Description, 2 nullable game configuration id, 3 IsVisible and 4
    /// Name, which differs from the option definition layout.
    /// </summary>
    private async ValueTask ReadItemOptionTypeAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken: cancellationToken).ConfigureAwait(continueOnCapturedContext: false))
        {
            ItemOptionType item = new ItemOptionType();
            item.Id = reader.GetGuid(0);
            ItemOptionType item2 = item;
            item2.Description = (reader.IsDBNull(1) ? default(LocalizedString) : new LocalizedString(reader.GetString(1)));
            item.IsVisible = reader.GetBoolean(3);
            ItemOptionType item3 = item;
            item3.Name = (reader.IsDBNull(4) ? default(LocalizedString) : new LocalizedString(reader.GetString(4)));
            ItemOptionType itemDefinition = item;
            this._ItemOptionType[item.Id] = itemDefinition;
            Guid? gameConfigurationId = ((!reader.IsDBNull(2)) ? reader.GetGuid(2) : null);
            this._ItemOptionTypeRows.Add((item, gameConfigurationId));
        }
    }

    /// <summary>
    /// Expects ordinals 0 Id, 1 BasePriceFormula, 2 CraftingReferencePrice, 3 game configuration
    /// id, 4 Modifiers, 5 Name, 6 QuantityScaling and 7 SellingPriceRounding.
    /// </summary>
    private async ValueTask ReadItemPriceDefinitionAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken: cancellationToken).ConfigureAwait(continueOnCapturedContext: false))
        {
            ItemPriceDefinition item = new ItemPriceDefinition();
            item.Id = reader.GetGuid(0);
            // Nullable columns are only assigned when present, so a NULL keeps whatever value the
            // new object starts with.
            if (!reader.IsDBNull(1))
            {
                item.BasePriceFormula = reader.GetString(1);
            }
            if (!reader.IsDBNull(2))
            {
                item.CraftingReferencePrice = reader.GetInt64(2);
            }
            // Casting an int to an enum performs no range check, so a stored value with no
            // matching member is carried through unchanged.
            item.Modifiers = (ItemPriceModifiers)reader.GetInt32(4);
            ItemPriceDefinition item2 = item;
            item2.Name = (reader.IsDBNull(5) ? default(LocalizedString) : new LocalizedString(reader.GetString(5)));
            item.QuantityScaling = (ItemPriceQuantityScaling)reader.GetInt32(6);
            item.SellingPriceRounding = (ItemPriceRounding)reader.GetInt32(7);
            ItemPriceDefinition itemDefinition = item;
            this._ItemPriceDefinition[item.Id] = itemDefinition;
            Guid? gameConfigurationId = ((!reader.IsDBNull(3)) ? reader.GetGuid(3) : null);
            this._ItemPriceDefinitionRows.Add((item, gameConfigurationId));
        }
    }

    /// <summary>
    /// Expects ordinals 0 Id, 1 AlwaysApplies, 2 CountDistinct, 3 game configuration id, 4
    /// MinimumItemCount, 5 Name, 6 options id and 7 SetLevel.
    /// </summary>
    private async ValueTask ReadItemSetGroupAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken: cancellationToken).ConfigureAwait(continueOnCapturedContext: false))
        {
            ItemSetGroup item = new ItemSetGroup();
            item.Id = reader.GetGuid(0);
            item.AlwaysApplies = reader.GetBoolean(1);
            item.CountDistinct = reader.GetBoolean(2);
            item.MinimumItemCount = reader.GetInt32(4);
            ItemSetGroup item2 = item;
            item2.Name = (reader.IsDBNull(5) ? default(LocalizedString) : new LocalizedString(reader.GetString(5)));
            if (!reader.IsDBNull(6))
            {
                // OptionsId on the object stays unset when column 6 is NULL.
                item.OptionsId = reader.GetGuid(6);
            }
            item.SetLevel = reader.GetInt32(7);
            ItemSetGroup itemDefinition = item;
            this._ItemSetGroup[item.Id] = itemDefinition;
            // Column 6 is read a second time so the tuple carries the options id beside the
            // object; both reads agree on NULL.
            Guid? optionsId = ((!reader.IsDBNull(6)) ? reader.GetGuid(6) : null);
            Guid? gameConfigurationId = ((!reader.IsDBNull(3)) ? reader.GetGuid(3) : null);
            this._ItemSetGroupRows.Add((item, optionsId, gameConfigurationId));
        }
    }

    /// <summary>
    /// Expects ordinals 0 Id, 1 Description, 2 game configuration id and 3 RawItemSlots, which is
    /// kept as the stored text.
    /// </summary>
    private async ValueTask ReadItemSlotTypeAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken: cancellationToken).ConfigureAwait(continueOnCapturedContext: false))
        {
            ItemSlotType item = new ItemSlotType();
            item.Id = reader.GetGuid(0);
            ItemSlotType item2 = item;
            item2.Description = (reader.IsDBNull(1) ? default(LocalizedString) : new LocalizedString(reader.GetString(1)));
            if (!reader.IsDBNull(3))
            {
                item.RawItemSlots = reader.GetString(3);
            }
            ItemSlotType itemDefinition = item;
            this._ItemSlotType[item.Id] = itemDefinition;
            Guid? gameConfigurationId = ((!reader.IsDBNull(2)) ? reader.GetGuid(2) : null);
            this._ItemSlotTypeRows.Add((item, gameConfigurationId));
        }
    }

    /// <summary>
    /// Expects fifteen columns: 0 Id, 1 to 2 chance ids, 3 DurationDependsOnTargetLevel, 4 to 5
    /// duration ids, 6 game configuration id, 7 InformObservers, then 8 to 14 as read below.
    /// </summary>
    private async ValueTask ReadMagicEffectDefinitionAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken: cancellationToken).ConfigureAwait(continueOnCapturedContext: false))
        {
            MagicEffectDefinition item = new MagicEffectDefinition();
            item.Id = reader.GetGuid(0);
            if (!reader.IsDBNull(1))
            {
                // Each of the four optional Guids is set on the object only when present. The same
                // Guid is also copied into the row tuple further down.
                item.ChanceId = reader.GetGuid(1);
            }
            if (!reader.IsDBNull(2))
            {
                item.ChancePvpId = reader.GetGuid(2);
            }
            item.DurationDependsOnTargetLevel = reader.GetBoolean(3);
            if (!reader.IsDBNull(4))
            {
                item.DurationId = reader.GetGuid(4);
            }
            if (!reader.IsDBNull(5))
            {
                item.DurationPvpId = reader.GetGuid(5);
            }
            item.InformObservers = reader.GetBoolean(7);
            item.MonsterTargetLevelDivisor = reader.GetFloat(8);
            MagicEffectDefinition item2 = item;
            item2.Name = (reader.IsDBNull(9) ? default(LocalizedString) : new LocalizedString(reader.GetString(9)));
            // Number is read as a 16-bit integer, so the column must be a smallint-compatible type
            // or GetInt16 fails.
            item.Number = reader.GetInt16(10);
            item.PlayerTargetLevelDivisor = reader.GetFloat(11);
            item.SendDuration = reader.GetBoolean(12);
            item.StopByDeath = reader.GetBoolean(13);
            // SubType is stored in a 16-bit column and narrowed to byte when assigned.
            item.SubType = (byte)reader.GetInt16(14);
            MagicEffectDefinition itemDefinition = item;
            this._MagicEffectDefinition[item.Id] = itemDefinition;
            // These four reads repeat the ones above so the tuple holds nulls exactly where the
            // object properties were left unset.
            Guid? chanceId = ((!reader.IsDBNull(1)) ? reader.GetGuid(1) : null);
            Guid? chancePvpId = ((!reader.IsDBNull(2)) ? reader.GetGuid(2) : null);
            Guid? durationId = ((!reader.IsDBNull(4)) ? reader.GetGuid(4) : null);
            Guid? durationPvpId = ((!reader.IsDBNull(5)) ? reader.GetGuid(5) : null);
            Guid? gameConfigurationId = ((!reader.IsDBNull(6)) ? reader.GetGuid(6) : null);
            this._MagicEffectDefinitionRows.Add((item, chanceId, chancePvpId, durationId, durationPvpId, gameConfigurationId));
        }
    }

    /// <summary>
    /// Expects ordinals 0 Id, 1 game configuration id and 2 Name; this is the smallest layout in
    /// this group.
    /// </summary>
    private async ValueTask ReadMasterSkillRootAsync(DbDataReader reader, CancellationToken cancellationToken)
    {
        while (await reader.ReadAsync(cancellationToken: cancellationToken).ConfigureAwait(continueOnCapturedContext: false))
        {
            MasterSkillRoot item = new MasterSkillRoot();
            item.Id = reader.GetGuid(0);
            MasterSkillRoot item2 = item;
            item2.Name = (reader.IsDBNull(2) ? default(LocalizedString) : new LocalizedString(reader.GetString(2)));
            MasterSkillRoot itemDefinition = item;
            this._MasterSkillRoot[item.Id] = itemDefinition;
            Guid? gameConfigurationId = ((!reader.IsDBNull(1)) ? reader.GetGuid(1) : null);
            this._MasterSkillRootRows.Add((item, gameConfigurationId));
        }
    }
}
