using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlayerActions;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// Shared warp-validity rule. A remotely executed skill (e.g. a "warp to me" summon) must
/// respect the same conditions the map-gate warp UI does, plus two more: a dead player can never be
/// warped, and nobody can be pulled out of a duel.
/// </summary>
public static class RenvolorWarpGuard
{
    /// <summary>
    /// <b>"Cannot warp"</b> reason when <paramref name="player"/> may not be moved to
    /// <paramref name="target"/>, bilingual so the caller can show it in the player's language; null
    /// when the warp is allowed.
    /// </summary>
    public static (string En, string Vi)? Refusal(Player player, GameMapDefinition target)
    {
        // Checks run in order and the first refusal wins: death, then duel, then trade, then map
        // requirements.
        if (!player.IsAlive)
            return ("You can't warp while dead.", "Không thể dịch chuyển khi đã chết.");

        DuelRoom? duel = player.DuelRoom;
        // Only a duelist in a started duel is blocked. Others in the room, or a duel not yet
        // started, do not refuse.
        if (duel != null && duel.State == DuelState.DuelStarted && duel.IsDuelist(player))
            return ("You can't warp during a duel.", "Không thể dịch chuyển khi đang đấu tay đôi.");

        State state = player.PlayerState.CurrentState;
        // Any of the three trade states refuses the warp.
        if (state == PlayerState.TradeRequested || state == PlayerState.TradeOpened || state == PlayerState.TradeButtonPressed)
            return ("Close the trade before you warp.", "Hãy đóng giao dịch trước khi dịch chuyển.");

        // The map's requirement text has no translation, so the same string fills both languages.
        if (target.TryGetRequirementError(player, out string? requirementError))
            return (requirementError!, requirementError!);
        return null;
    }

    /// <summary>
    /// The refusal in the player's own language. Only Vietnamese has a translation; every other
    /// language gets the English reason.
    /// </summary>
    public static string TextFor(Player player, (string En, string Vi) refusal) =>
        string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase)
            ? refusal.Vi
            : refusal.En;
}
