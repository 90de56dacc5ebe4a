namespace RENVOLOR.GameLogic.PlugIns.Arena;

using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.Administration;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.PlugIns;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;

using RENVOLOR.GameLogic.Properties;

/// <summary>
/// The Arena shop — spend the points won in team tournaments on bag items.
/// </summary>
/// <remarks>
/// The balance is the one on the shared Arena points board. The shop is closed where the arena rules run.
/// </remarks>
[PlugIn]
[Guid("2B6F9D41-7E83-4C25-A9D0-5F1C8E3B6A72")]
[Display(Name = nameof(PlugInResources.ArenaShopPlugIn_Name), Description = nameof(PlugInResources.ArenaShopPlugIn_Description), ResourceType = typeof(PlugInResources))]
public sealed class ArenaShopPlugIn : IFeaturePlugIn, ISupportCustomConfiguration<ArenaShopConfiguration>, ISupportDefaultCustomConfiguration
{
    /// <summary>
    /// Gets or sets the configuration.
    /// </summary>
    public ArenaShopConfiguration? Configuration { get; set; }

    /// <summary>
    /// Gets the plug-in instance from the game context.
    /// </summary>
    public static ArenaShopPlugIn? Get(IGameContext gameContext)
        => gameContext == null ? null : gameContext.FeaturePlugIns.GetPlugIn<ArenaShopPlugIn>();

    /// <inheritdoc/>
    public object CreateDefaultConfig() => new ArenaShopConfiguration();

    /// <summary>
    /// The shop as the client sees it: the balance, then the stock with stable indexes.
    /// </summary>
    public object? StateOf(Player player)
    {
        // The shop is hidden while the arena rules run, when there is no shared points board, or
        // when the account has no login name.
        if (ArenaRules.Active || ArenaShared.Current is not { } shared || player.Account?.LoginName is not { Length: > 0 } login)
        {
            return null;
        }

        int points;
        try
        {
            // A failed read hides the shop and logs a warning, so the exception never reaches the
            // caller.
            points = shared.GetPoints(login);
        }
        catch (Exception ex)
        {
            player.Logger.LogWarning(ex, "Arena shop: the points couldn't be read.");
            return null;
        }

        // With no configuration the default stock is shown; each index is a position in this list,
        // and BuyAsync resolves it against the same list.
        var items = (Configuration ?? new ArenaShopConfiguration()).Items;
        return new
        {
            points = points,
            items = items.Select((item, index) => new
            {
                index,
                category = item.Category,
                nameEN = item.NameEn,
                nameVI = item.NameVi,
                price = item.Price,
                group = item.Group,
                number = item.Number,
                level = item.Level,
            }).ToList(),
        };
    }

    /// <summary>
    /// Buys a stock item: checks the bag space first, then spends — so the points and the item land together.
    /// </summary>
    /// <returns>The English and Vietnamese result lines the client prints.</returns>
    public async ValueTask<(string EN, string VI)> BuyAsync(Player player, int index)
    {
        var items = (Configuration ?? new ArenaShopConfiguration()).Items;
        if (ArenaRules.Active || ArenaShared.Current is not { } shared || player.Account?.LoginName is not { Length: > 0 } login || player.Inventory is not { } inventory)
        {
            return ("The Arena shop isn't available here.", "Cửa hàng Đấu trường không có ở đây.");
        }

        // The index comes from the client, so it is range-checked before use: with three stock
        // rows, only 0 to 2 pass.
        if (index < 0 || index >= items.Count)
        {
            return ("That item isn't in the shop.", "Cửa hàng không có món này.");
        }

        var entry = items[index];

        // The stock row names an item definition; the level is capped at the definition's maximum.
        var definition = player.GameContext.Configuration.Items
            .FirstOrDefault(d => d.Group == entry.Group && d.Number == entry.Number);
        if (definition == null)
        {
            return ("That item isn't in this server's game data.", "Máy chủ không có món này.");
        }

        // The level is clamped: a row asking for level 15 on a definition whose maximum is 11
        // yields level 11.
        var template = GameMasterItemFactory.CreateItem(definition, new ItemSpecification(
            entry.Group, entry.Number, Math.Min(entry.Level, definition.MaximumItemLevel)));
        // Bag space is found before any points are spent, so a full bag costs nothing.
        if (inventory.CheckInvSpace(template) is not { } slot)
        {
            return ("Free some bag space first.", "Hãy dọn chỗ trong túi đồ trước.");
        }

        // A failed spend has changed nothing yet, so there is nothing to undo.
        if (!shared.TrySpendPoints(login, entry.Price))
        {
            return ($"{entry.NameEn} costs {entry.Price} arena points.",
                $"{entry.NameVi} cần {entry.Price} điểm Đấu trường.");
        }

        // Spent: a failed add detaches the item and puts the points back.
        var item = template.MakePersistent(player.PersistenceContext);
        if (!await inventory.AddItemAsync(slot, item).ConfigureAwait(false))
        {
            // Detaching keeps the unplaced item out of the persistence context, so a later save
            // can't store it.
            player.PersistenceContext.Detach(item);
            shared.RefundPoints(login, entry.Price);
            return ("The bag changed; nothing was bought.", "Túi đồ vừa thay đổi; chưa mua gì.");
        }

        // The purchase is saved at once; if that fails, the item is taken back and the points refunded.
        if (!await player.SaveProgressAsync().ConfigureAwait(false))
        {
            // The undo runs in reverse order: the item leaves the bag, then leaves the context,
            // and only then are the points refunded.
            await inventory.RemoveItemAsync(item).ConfigureAwait(false);
            player.PersistenceContext.Detach(item);
            shared.RefundPoints(login, entry.Price);
            return ("The purchase couldn't be saved; your points are back.", "Không lưu được giao dịch; điểm đã được hoàn lại.");
        }

        // The client is shown the item only after the save has succeeded.
        await player.InvokeViewPlugInAsync<IItemAppearPlugIn>(p => p.ItemAppearAsync(item)).ConfigureAwait(false);
        player.Logger.LogInformation("Arena shop: {Name} bought {Item} for {Price} arena points.",
            player.Name, entry.NameEn, entry.Price);
        return ($"Bought {entry.NameEn} for {entry.Price} arena points.",
            $"Đã mua {entry.NameVi} với {entry.Price} điểm Đấu trường.");
    }
}
