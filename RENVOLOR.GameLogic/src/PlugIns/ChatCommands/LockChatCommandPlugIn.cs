/*
 * Handles /lock by normalizing the first argument word with AccountSafetyEngine.NormalizePin and
 * passing it to AccountSafetyPlugIn.LockPinAsync for the calling player. The split words and the
 * language flag arrive as parameters from AccountSafetyChatCommandBase.
 */
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.AccountSafety;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

/* Account-safety section — /lock. Immediately locks second password for current session. */

[PlugIn]
[Guid("1D9E5C73-8F24-4A10-B36E-5A2F9C1D8E40")]
[System.ComponentModel.DataAnnotations.Display(Name = "Lock Account Safety Command (/lock)", Description = "Re-locks the second password for vault, trade, and personal shop immediately.")]
[ChatCommandHelp("/lock", typeof(AccountSafetyChatCommandArgs), CharacterStatus.Normal)]
public sealed class LockChatCommandPlugIn : AccountSafetyChatCommandBase
{
    private const string Command = "/lock";

    /// <inheritdoc />
    public override string Key => Command;

    protected override async ValueTask HandleAsync(Player player, AccountSafetyPlugIn safety, string[] words, bool vietnamese)
    {
        // If no argument word is given, the player gets usage text in Vietnamese or English,
        // chosen by the vietnamese flag, and nothing is locked.
        if (words.Length < 1)
        {
            await player.ShowBlueMessageAsync(vietnamese
                ? "Cách dùng: /lock 1234 (khóa ngay mật khẩu cấp 2 cho phiên hiện tại)"
                : "Usage: /lock 1234 (immediately re-locks second password for the current session)")
                .ConfigureAwait(false);
            return;
        }

        // Only words[0] is used, and any further words are ignored. The PIN is normalized before
        // it is passed on.
        await safety.LockPinAsync(player, AccountSafetyEngine.NormalizePin(words[0])).ConfigureAwait(false);
    }
}
