/*
 * Runs the item stack feature: it hands its configuration to ItemStackRules, splits oversized
 * stacks in the inventory or vault, sells unlocks of paid stack kinds for cash shop coins, and
 * builds the JSON state a client reads. Setting Configuration and calling Dispose are where
 * ItemStackRules gets reconfigured. SplitAsync and UnlockAsync change game data first, then call
 * SaveProgressAsync and undo their changes if the save fails. Unlocks are looked up and recorded
 * through ItemStackRules by account login name and kind key. Messages are Vietnamese when the
 * player's culture language is "vi", and English otherwise.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.GameLogic.Views.Inventory;
using RENVOLOR.GameLogic.Views.Vault;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.ItemStacks;

/// <summary>
/// Stacks stackable items up to a configurable limit (255 by default).
/// Free kinds stack from the start; the others stack once the account unlocks the kind.
/// </summary>
[PlugIn]
[Display(Name = "Item stacks", Description = "Bigger stacks (up to 255 in one slot): free kinds and kinds an account unlocks with coins.")]
[Guid("C7E43A18-5B92-4D06-8F1A-3E7D9B2C6A54")]
public sealed class ItemStackPlugIn : IFeaturePlugIn, ISupportCustomConfiguration<ItemStackConfiguration>,
   ISupportDefaultCustomConfiguration, IDisposable
{
   private static readonly JsonSerializerOptions JsonOptions = new() { Encoder = JavaScriptEncoder.Default, WriteIndented = false };
   private ItemStackConfiguration? _configuration;
   /// <summary>Serializes paid unlocks so the double-click race can't grant twice.</summary>
   private readonly SemaphoreSlim _purchaseGate = new(1, 1);

   public ItemStackConfiguration? Configuration
   {
      get => _configuration;
      set
      {
         _configuration = value;
         // ItemStackRules always gets a configuration here, because assigning null passes the
         // defaults instead; only Dispose passes null.
         ItemStackRules.Configure(value ?? new ItemStackConfiguration());
      }
   }

   public void Dispose()
   {
      ItemStackRules.Configure(null);
      // Any later UnlockAsync would fail on the disposed gate.
      _purchaseGate.Dispose();
   }

   public static ItemStackPlugIn? Get(IGameContext? gameContext) => gameContext?.FeaturePlugIns.GetPlugIn<ItemStackPlugIn>();

   public object CreateDefaultConfig() => new ItemStackConfiguration();

   /// <summary>
   /// Split part of an oversized stack off into the next free inventory (or vault) slot, so the rest can be moved or
   /// sold. Only partial splits (count below the stack's current size); returns (success, message).
   /// </summary>
   public async ValueTask<(bool Success, string Message)> SplitAsync(Player player, bool inVault, byte slot, int count)
   {
      ArgumentNullException.ThrowIfNull(player);

      var vi = player.Culture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);
      // Only in the world or at an NPC dialog, and not while trading or with a store open.
      var playerState = player.PlayerState.CurrentState;
      // Only the EnteredWorld and NpcDialogOpened states pass. Any other state, a trading partner
      // or an open personal store stops the split before anything changes.
      if ((playerState != PlayerState.EnteredWorld && playerState != PlayerState.NpcDialogOpened)
         || player.TradingPartner is not null || player.ShopStorage?.StoreOpen is true)
      {
         return (false, vi ? "Không tách được lúc này (đang giao dịch hoặc mở cửa hàng)." : "You can't split now (trading or a store is open).");
      }

      var storage = inVault ? player.Vault : player.Inventory;
      // A stack in the equipment area can't be split.
      if (storage is null || (!inVault && slot <= InventoryConstants.LastEquippableItemSlotIndex)) return (false, vi ? "Không tìm thấy chồng đồ." : "The stack wasn't found.");
      var stack = storage.GetItem(slot);
      // Durability holds the stack count. A partial split needs 1 <= count < Durability: for a
      // stack of 200, counts 1 to 199 pass and 0 or 200 fail, so the source never drops to zero.
      if (stack?.Definition is not { } definition || !stack.IsStackable() || count < 1 || count >= stack.Durability)
      {
         return (false, vi ? "Số lượng tách không hợp lệ." : "That can't be split off this stack.");
      }

      // The split-off part is rolled back if it can't be placed or saved.
      var part = player.PersistenceContext.CreateNew<Item>();
      part.Definition = definition;
      part.Level = stack.Level;
      part.HasSkill = stack.HasSkill;
      part.Durability = count;
      // CheckInvSpace yields a free slot or null; on null the new item is deleted from the
      // persistence context again.
      var freeSlot = storage.CheckInvSpace(part);
      if (freeSlot is not { } destinationSlot)
      {
         await player.PersistenceContext.DeleteAsync(part).ConfigureAwait(false);
         return (false, vi ? "Không còn chỗ trống để tách." : "There's no free slot for the split.");
      }

      part.ItemSlot = destinationSlot;
      // The source shrinks before the add and save, so one SaveProgressAsync stores both parts:
      // splitting 50 off 200 saves 150 in the old slot and 50 in the new one.
      stack.Durability -= count;
      var added = await storage.AddItemAsync(destinationSlot, part).ConfigureAwait(false);
      if (!added || !await player.SaveProgressAsync().ConfigureAwait(false))
      {
         // Undo in reverse order: remove the part only if it really landed in the slot, delete it,
         // then give its count back, so 150 returns to 200.
         if (storage.GetItem(destinationSlot) == part) await storage.RemoveItemAsync(part).ConfigureAwait(false);
         await player.PersistenceContext.DeleteAsync(part).ConfigureAwait(false);
         stack.Durability += count;
         return (false, vi ? "Không lưu được, chồng đồ vẫn như cũ." : "The split couldn't be saved; the stack is unchanged.");
      }

      // The view is refreshed only after a successful save, through the vault or the inventory
      // plug-in, whichever matches where the split happened.
      if (inVault) await player.InvokeViewPlugInAsync<IShowVaultPlugIn>(static p => p.ShowVaultAsync()).ConfigureAwait(false);
      else await player.InvokeViewPlugInAsync<IUpdateInventoryListPlugIn>(static p => p.UpdateInventoryListAsync()).ConfigureAwait(false);
      return (true, vi ? $"Đã tách {count} món." : $"Split off {count}.");
   }

   public string BuildStateJson(Player player, bool? success, string? message)
   {
      var config = _configuration ?? new ItemStackConfiguration();
      var vi = player.Culture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);
      // An empty login matches no unlock, so without an account only free kinds show as unlocked.
      var login = player.Account?.LoginName ?? string.Empty;
      // The limit is clamped to 1..255 for display, so a configured 0 shows as 1 and 300 as 255.
      // Free kinds always count as unlocked.
      var kinds = config.Kinds.Select(k => new
      {
         key = k.Key,
         name = vi ? k.NameVi : k.NameEn,
         free = k.Free,
         unlocked = k.Free || ItemStackRules.IsUnlocked(login, k.Key),
         limit = Math.Clamp(k.Limit, 1, 255),
         price = k.UnlockPrice,
         items = k.Items,
      }).ToList();
      // Coins fall back to 0 without an account; success and message are written as nulls when the
      // caller passes none.
      return JsonSerializer.Serialize(new
      {
         enabled = config.Enabled,
         currency = config.UnlockCoinType.ToString(),
         coins = player.Account?.GetCashShopCoins(config.UnlockCoinType) ?? 0,
         kinds,
         success,
         message,
      }, JsonOptions);
   }

   public async ValueTask<(bool Success, string Message)> UnlockAsync(Player player, string kindKey)
   {
      ArgumentNullException.ThrowIfNull(player);

      var vi = player.Culture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase);
      var config = _configuration ?? new ItemStackConfiguration();
      // Keys match regardless of case, and if keys repeat, the first match wins. A disabled
      // feature answers the same as an unknown key.
      var kind = config.Kinds.FirstOrDefault(k => string.Equals(k.Key, kindKey, StringComparison.OrdinalIgnoreCase));
      if (!config.Enabled || kind == null) return (false, vi ? "Không có loại chồng đồ này." : "There's no such stack kind.");
      var name = vi ? kind.NameVi : kind.NameEn;
      if (player.Account is not { LoginName.Length: > 0 } account) return (false, vi ? "Không tìm thấy tài khoản." : "Account not loaded.");
      // Free or already unlocked kinds return success without charging anything.
      if (kind.Free || ItemStackRules.IsUnlocked(account.LoginName, kind.Key)) return (true, vi ? $"{name} đã chồng được." : $"{name} already stack.");
      if (kind.UnlockPrice <= 0) return (false, vi ? $"{name} không mở khoá bằng xu được." : $"{name} can't be unlocked with coins.");

      // The balance check, debit, save and unlock run one purchase at a time through this gate;
      // the earlier unlocked check runs outside it.
      await _purchaseGate.WaitAsync().ConfigureAwait(false);
      try
      {
         // Apply coin grants that arrived meanwhile before checking the balance.
         await player.ApplyPendingCashShopCoinGrantsAsync().ConfigureAwait(false);
         var currentCoins = account.GetCashShopCoins(config.UnlockCoinType);
         // With a price of 500, a balance of 800 passes and leaves 300; a balance of 499 is
         // refused with nothing changed.
         if (currentCoins < kind.UnlockPrice) return (false, vi ? $"Cần {kind.UnlockPrice:N0} {config.UnlockCoinType} để mở khoá {name}." : $"Unlocking {name} needs {kind.UnlockPrice:N0} {config.UnlockCoinType}.");
         account.SetCashShopCoins(config.UnlockCoinType, currentCoins - kind.UnlockPrice);
         // Record the debit before saving; if the save fails, restore the balance and drop the receipt.
         var receipt = CashShopBalanceReceipt.Record(player.PersistenceContext, account, config.UnlockCoinType, -kind.UnlockPrice, CashShopBalanceReason.StackUnlock);
         if (!await player.SaveProgressAsync().ConfigureAwait(false))
         {
            // The price is added back to the current balance, so 300 becomes 800 again, and the
            // receipt is removed so the log matches.
            account.SetCashShopCoins(config.UnlockCoinType, account.GetCashShopCoins(config.UnlockCoinType) + kind.UnlockPrice);
            await CashShopBalanceReceipt.RemoveAsync(player.PersistenceContext, receipt).ConfigureAwait(false);
            return (false, vi ? "Không lưu được giao dịch, chưa trừ xu. Vui lòng thử lại." : "The purchase couldn't be saved; no coins were taken. Please try again.");
         }
         // The unlock is recorded only after the debit has been saved, so a failed save never
         // leaves a kind unlocked.
         ItemStackRules.AddUnlock(account.LoginName, kind.Key);
         return (true, vi ? $"Đã mở khoá: {name} giờ chồng được tới {kind.Limit} món một ô." : $"Unlocked: {name} now stack up to {kind.Limit} in one slot.");
      }
      finally { _purchaseGate.Release(); }
   }
}
