using RENVOLOR.Interfaces;

namespace RENVOLOR.GameLogic.PlugIns.Arena;

/// <summary>Arena mode mechanics, active only while the season says so.</summary>
public static class ArenaRules
{
    /// <summary>RENVOLOR packet sub-codes an arena character may still send: 0x52 the season travel pick and 0x54 the bug report. Everything else is refused while the mode is on.</summary>
    public const byte ArenaTravelSubCode = 0x52;
    /// <summary>
    /// The ticket login sub-code passes as well as these two, so the handshake still works in arena
    /// mode.
    /// </summary>
    public const byte BugReportSubCode = 0x54;

    /// <summary>The ticket login handshake packet sub-code.</summary>
    public const byte TicketLoginSubCode = 0x24;

    /// <summary>Whether RENVOLOR arena mode mechanics apply.</summary>
    public static bool Active => RenvolorSeasonInstance.IsArena;

    /// <summary>Blocks an action an arena character can't use: a trade, a personal store, throwing or collecting items, a warp to another map, a command, the cash shop or the vault.</summary>
    /// <param name="player">the arena character.</param>
    /// <param name="action">what they tried.</param>
    /// <returns>true when refused (the player is told why).</returns>
    public static async ValueTask<bool> RefuseAsync(Player player, Action action)
    {
        // Outside arena mode nothing is refused and no message is sent.
        if (!Active) return false;
        // Only a "vi" culture gets Vietnamese; every other culture gets English.
        var vi = string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
        // The discard arm covers Vault and any undefined value, so a new Action without its own
        // arm shows the vault text.
        var (en, viWhat) = action switch
        {
            Action.Trade => ("trade", "giao dịch"),
            Action.Store => ("open a store", "mở cửa hàng"),
            Action.Drop => ("drop items", "vứt đồ"),
            Action.PickUp => ("pick up items", "nhặt đồ"),
            Action.Warp => ("go to other maps", "đi bản đồ khác"),
            Action.Command => ("use chat commands", "dùng lệnh chat"),
            Action.CashShop => ("use the cash shop", "dùng cửa hàng xu"),
            _ => ("use the vault", "dùng rương"),
        };
        // The player is told before true is returned, so the caller sees the refusal only after
        // the message is sent.
        await player.ShowBlueMessageAsync(vi ? $"Trong Đấu trường không thể {viWhat}: mọi người dùng nhân vật đấu trường giống nhau." : $"You can't {en} in the Arena: everyone plays the same arena characters.").ConfigureAwait(false);
        return true;
    }

    /// <summary>Whether an RENVOLOR packet sub-code is allowed while arena mode applies (otherwise always allowed).</summary>
    /// <param name="subCode">the packet's sub-code.</param>
    /// <returns>true when it may pass.</returns>
    public static bool AllowsRenvolorMessage(byte subCode) => AllowsRenvolorMessage(subCode, Active);

    /// <summary>As <see cref="AllowsRenvolorMessage(byte)"/> with the mode flag explicit (tests).</summary>
    /// <param name="subCode">the packet's sub-code.</param>
    /// <param name="arena">whether arena mode applies.</param>
    /// <returns>true when it may pass.</returns>
    public static bool AllowsRenvolorMessage(byte subCode, bool arena) => !arena || subCode is TicketLoginSubCode or ArenaTravelSubCode or BugReportSubCode;

    /// <summary>What an arena character tries to do somewhere they can't.</summary>
    public enum Action { Trade, Store, Drop, PickUp, Warp, Command, CashShop, Vault }
}
