/*
 * Hands out the in-game parts of a gift code reward. Coins are written as a grant on the account
 * through a fresh player context, while zen and items go into the connected character.
 * GrantCoinsAsync uses the grant's reference so the same coins are not paid twice, and it reports
 * its outcome as a GiftCodeCoinsResult instead of throwing. GiveGoodsAsync adds items one at a
 * time and remembers each one so it can undo them all if a step fails. The client is shown the
 * items and money only after everything has gone in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Administration;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns.GiftCodes
{
    /// <summary>Las partes del regalo que viven en el juego: el monedero y el inventario.</summary>
    public static class GiftCodeRewards
    {
        /// <summary>
        /// Abona las monedas a la cuenta.
        /// </summary>
        /// <remarks>
        /// Si ya hay un abono con la misma referencia, no se vuelve a dar.
        /// </remarks>
        /// <returns>Si quedó dado, ya estaba dado, no había cuenta o el guardado falló.</returns>
        public static async ValueTask<GiftCodeCoinsResult> GrantCoinsAsync(IPersistenceContextProvider persistence,
            GameConfiguration configuration, GiftCodePendingCoins coins, ILogger logger)
        {
            // A zero or negative amount, or a coin type outside the enum, is reported as already
            // given, so the caller treats it as done and nothing is written.
            if (coins.Amount <= 0 || !Enum.IsDefined(coins.CoinType))
                return GiftCodeCoinsResult.AlreadyGiven;

            try
            {
                using var context = persistence.CreateNewPlayerContext(configuration);
                // A grant already stored under this reference means these coins were paid before,
                // so repeating the call with the same reference pays nothing more.
                if (await context.GetCashShopCoinGrantByReferenceAsync(coins.Reference).ConfigureAwait(false) is not null)
                    return GiftCodeCoinsResult.AlreadyGiven;

                Guid accountId;
                // Without an account for the login there is nowhere to attach the grant, so the
                // method stops before creating anything.
                if (await context.GetAccountIdByLoginNameAsync(coins.Login).ConfigureAwait(false) is Guid found)
                    accountId = found;
                else
                    return GiftCodeCoinsResult.NoAccount;

                var grant = context.CreateNew<CashShopCoinGrant>();
                grant.AccountId = accountId;
                grant.CoinType = coins.CoinType;
                grant.Amount = coins.Amount;
                grant.Reason = coins.Reason;
                grant.Reference = coins.Reference;
                grant.GrantedBy = "RENVOLOR gift codes";
                grant.CreatedAt = DateTime.UtcNow;

                // When saving returns false the result is Failed, and the reference is still
                // unused, so a later call can try again.
                if (!await context.SaveChangesAsync().ConfigureAwait(false))
                {
                    logger.LogWarning("Gift codes: the coins {Reference} for {Login} weren't saved yet.",
                        coins.Reference, coins.Login);
                    return GiftCodeCoinsResult.Failed;
                }

                return GiftCodeCoinsResult.Given;
            }
            catch (Exception e)
            {
                // Any exception, including one from the lookups, is logged and turned into Failed
                // instead of reaching the caller.
                logger.LogWarning(e, "Gift codes: the coins {Reference} for {Login} weren't saved yet.",
                    coins.Reference, coins.Login);
                return GiftCodeCoinsResult.Failed;
            }
        }

        /// <summary>
        /// Mete el premio pendiente en el inventario del personaje. Si algo estorba,
        /// deja el inventario como estaba y devuelve falso.
        /// </summary>
        public static async ValueTask<bool> GiveGoodsAsync(Player player, GiftCodeOwedReward reward)
        {
            if (player.Inventory is not { } inventory)
                return false;

            var added = new List<Item>();
            // GiveBack removes and deletes every item added so far and always returns false, so
            // each failure path can return its result directly.
            async ValueTask<bool> GiveBack()
            {
                foreach (var item in added)
                {
                    await inventory.RemoveItemAsync(item).ConfigureAwait(false);
                    await player.PersistenceContext.DeleteAsync(item).ConfigureAwait(false);
                }
                return false;
            }

            foreach (var entry in reward.Items.Where(i => i.Count > 0))
            {
                var definition = player.GameContext.Configuration.Items
                    .FirstOrDefault(d => d.Group == entry.Group && d.Number == entry.Number);
                // An unknown item is logged and skipped, and the rest of the reward is still
                // given.
                if (definition is null)
                {
                    player.Logger.LogWarning("Gift codes: the reward item {Group} {Number} doesn't exist; it's left out.",
                        entry.Group, entry.Number);
                    continue;
                }

                // The level is capped at the definition's maximum: a request for 15 on an item
                // whose maximum is 11 gives 11.
                var level = Math.Min(entry.Level, definition.MaximumItemLevel);
                var specification = new ItemSpecification(
                    (byte)entry.Group, entry.Number, level,
                    entry.Skill, entry.Luck, entry.OptionLevel, entry.ExcellentOptions,
                    AncientSet: 0, AncientBonusLevel: 1);
                // If the options don't suit the item, the item is rebuilt with only its level,
                // plus skill when the definition has one.
                if (!GameMasterItemFactory.IsValid(definition, specification))
                {
                    player.Logger.LogWarning("Gift codes: the options of the item {Group} {Number} don't fit it; it's given without them.",
                        entry.Group, entry.Number);
                    specification = new ItemSpecification(
                        (byte)entry.Group, entry.Number, level,
                        entry.Skill && definition.Skill is not null, Luck: false, OptionLevel: 0,
                        0, AncientSet: 0, AncientBonusLevel: 1);
                }

                // Each entry gives at most 50 copies, so a count of 80 yields 50.
                for (var i = 0; i < Math.Min(entry.Count, 50); i++)
                {
                    var item = GameMasterItemFactory.CreateItem(definition, specification);
                    // For stackable items, 0 means the definition's durability, and any value is
                    // clamped between 1 and that durability: 300 against 255 gives 255.
                    if (item.IsStackable())
                        item.Durability = Math.Clamp(entry.Durability == 0 ? definition.Durability : entry.Durability,
                            1d, Math.Max(1d, definition.Durability));
                    else
                    {
                        var maximum = item.GetMaximumDurabilityOfOnePiece();
                        // For other items, 0 means full durability for one piece, and larger
                        // values are cut to that maximum.
                        item.Durability = entry.Durability == 0 ? maximum : Math.Min(entry.Durability, maximum);
                    }

                    if (inventory.CheckInvSpace(item) is not { } slot)
                        return await GiveBack().ConfigureAwait(false);

                    var persistent = item.MakePersistent(player.PersistenceContext);
                    if (!await inventory.AddItemAsync(slot, persistent).ConfigureAwait(false))
                    {
                        // This item is not yet in the added list, so it is detached here because
                        // GiveBack would not clean it up.
                        player.PersistenceContext.Detach(persistent);
                        return await GiveBack().ConfigureAwait(false);
                    }
                    added.Add(persistent);
                }
            }

            // Zen is added only after every item is in, so a failure here undoes the items as
            // well.
            if (reward.Zen > 0 && !player.TryAddMoney(reward.Zen))
                return await GiveBack().ConfigureAwait(false);

            // Recién aquí el jugador ve los ítems.
            foreach (var item in added)
                await player.InvokeViewPlugInAsync<IItemAppearPlugIn>(p => p.ItemAppearAsync(item)).ConfigureAwait(false);

            if (reward.Zen > 0)
                await player.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(p => p.UpdateMoneyAsync()).ConfigureAwait(false);

            return true;
        }
    }
}
