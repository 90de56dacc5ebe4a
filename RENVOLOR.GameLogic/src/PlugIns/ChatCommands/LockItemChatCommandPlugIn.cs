/*
 * Handles a chat command that either lists the account's locked items or locks one bag or
 * worn-item cell. An argument of "list" asks the safety engine for the account's locks as of the
 * current UTC time and shows them. Any other argument is turned into a slot by SlotOf and passed
 * to LockItemAsync. Every reply is worded in Vietnamese or English depending on the flag passed
 * in.
 */
using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.AccountSafety;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;
using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

[Guid("B94E3D17-2A6C-4F80-9D51-3E7C08A6B2F4")]
[PlugIn]
[Display(Name = nameof(PlugInResources.LockItemChatCommandPlugIn_Name), Description = nameof(PlugInResources.LockItemChatCommandPlugIn_Description), ResourceType = typeof(PlugInResources))]
[ChatCommandHelp("/lockitem", typeof(AccountSafetyChatCommandArgs))]
public class LockItemChatCommandPlugIn : AccountSafetyChatCommandBase
{
    private const string Command = "/lockitem";

    public override string Key => Command;

    protected override async ValueTask HandleAsync(Player player, AccountSafetyPlugIn safety, string[] words, bool vietnamese)
    {
        if (words.Length >= 1 && string.Equals(words[0], "list", StringComparison.OrdinalIgnoreCase))
        {
            AccountSafetyEngine engine = safety.GetEngine();
            var locks = engine.Locks(player.Account?.LoginName ?? string.Empty, DateTime.UtcNow);
            if (locks.Count == 0)
            {
                await player.ShowBlueMessageAsync(vietnamese ? "Bạn chưa khóa vật phẩm nào." : "You have no locked items.").ConfigureAwait(false);
                return;
            }

            // Only the first ten locks are shown, and nothing tells the player that more exist
            // beyond that.
            foreach (var item in locks.Take(10))
            {
                // The unlock suffix is added only for locks that have an unlock time; engine.Local
                // receives true for the Vietnamese wording and false otherwise.
                string until = item.UnlockAtUtc is { } unlock ? vietnamese ? " (mở khóa lúc " + engine.Local(unlock, true) + ")" : " (unlocks " + engine.Local(unlock, false) + ")" : string.Empty;
                await player.ShowBlueMessageAsync(item.Description + until).ConfigureAwait(false);
            }

            return;
        }

        // A missing argument and a cell text that SlotOf cannot turn into a slot both end at the
        // same usage message.
        if (words.Length < 1 || AccountSafetyChatCommandBase.SlotOf(words[0]) is not { } slot)
        {
            await player.ShowBlueMessageAsync(vietnamese
                ? "Cách dùng: /lockitem Ô (1-64 theo từng hàng của túi, e1-e12 đồ đang mặc) hoặc /lockitem list"
                : "Usage: /lockitem CELL (1-64 in the bag, row by row; e1-e12 for worn items) or /lockitem list").ConfigureAwait(false);
            return;
        }

        await safety.LockItemAsync(player, false, slot).ConfigureAwait(false);
    }
}
