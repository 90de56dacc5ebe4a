/*
 * Sets or removes the price of one item in the caller's personal store. The checks run in this
 * order: usage, store closed, item present, zero amount, currency parse, currency allowed, maximum
 * amount. Each failed check sends its own message and leaves the item unchanged. Usage and
 * currency errors also list the allowed prices. Price parsing, the allow check and the per-kind
 * limit all come from ShopPrices for the current game context.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlayerShopCurrencies;
using RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/// <summary>
/// Prices the item of a slot of the own personal store (0 to 31) while the store is closed, e.g. "/shopprice 0 1000"
/// in Zen or "/shopprice 1 20 wcoinc" in a currency which the player shop currencies allow; an amount of 0 takes the
/// price away.
/// </summary>
[Guid("16F2E7B0-2EBD-478B-A2A1-44B4C8466383")]
[PlugIn]
[Display(Name = "Shop Price Command", Description = "Prices an item of the own personal store, e.g. \"/shopprice 0 1000 zen\".")]
[ChatCommandHelp(Command, typeof(ShopPriceChatCommandArgs))]
public class ShopPriceChatCommandPlugIn : ChatCommandPlugInBase<ShopPriceChatCommandArgs>
{
    private const string Command = "/shopprice";

    /// <inheritdoc />
    public override string Key => Command;

    /// <inheritdoc />
    public override CharacterStatus MinCharacterStatusRequirement => CharacterStatus.Normal;

    /// <inheritdoc />
    protected override async ValueTask DoHandleCommandAsync(Player player, ShopPriceChatCommandArgs arguments)
    {
        // The slot is a zero-based store index, so 0 through StoreSize minus 1 pass. A caller
        // without shop storage, or with a negative amount, gets the usage text.
        if (player.ShopStorage is not { } store || arguments.Slot is < 0 or >= InventoryConstants.StoreSize || arguments.Amount < 0)
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.PlayerShopPriceCommandUsage)).ConfigureAwait(false);
            await player.ShowAllowedPricesAsync().ConfigureAwait(false);
            return;
        }

        // Prices can change only while the store is closed.
        if (store.StoreOpen)
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.PlayerShopCloseToChangePrices)).ConfigureAwait(false);
            return;
        }

        // The store index is moved by FirstStoreItemSlotIndex to get the storage slot, so slot 3
        // reads storage slot FirstStoreItemSlotIndex + 3.
        if (store.GetItem((byte)(InventoryConstants.FirstStoreItemSlotIndex + arguments.Slot)) is not { } item)
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.PlayerShopPriceItemNotFound), arguments.Slot).ConfigureAwait(false);
            return;
        }

        // A zero amount is handled before the currency is parsed, so "/shopprice 0 0" removes the
        // price whatever the currency text says.
        if (arguments.Amount == 0)
        {
            item.SetStorePrice(null);
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.PlayerShopPriceRemoved), arguments.Slot).ConfigureAwait(false);
            return;
        }

        // The currency text and the amount are turned into a typed price; text that does not parse
        // is reported as an unknown currency.
        if (!ShopPrices.TryParse(player.GameContext, arguments.Currency, arguments.Amount, out var price))
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.PlayerShopUnknownCurrency), arguments.Currency).ConfigureAwait(false);
            await player.ShowAllowedPricesAsync().ConfigureAwait(false);
            return;
        }

        // A currency that parses can still be switched off for the current game context.
        if (!ShopPrices.IsAllowed(player.GameContext, price))
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.PlayerShopCurrencyNotAllowed), arguments.Currency).ConfigureAwait(false);
            await player.ShowAllowedPricesAsync().ConfigureAwait(false);
            return;
        }

        // The maximum depends on the price kind and is shown to the caller, so zen and other
        // currencies can have different limits.
        if (price.Amount > ShopPrices.GetMaximumAmount(player.GameContext, price.Kind))
        {
            await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.PlayerShopPriceTooHigh), ShopPrices.GetMaximumAmount(player.GameContext, price.Kind)).ConfigureAwait(false);
            return;
        }

        item.SetStorePrice(price);
        // The confirmation names the currency through GetCurrencyName, not the raw text the caller
        // typed.
        await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.PlayerShopPriceSet), arguments.Slot, price.Amount, player.GetCurrencyName(price)).ConfigureAwait(false);
    }
}
