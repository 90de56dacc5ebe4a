/*
 * Prefixes chat from players whose IsVip attribute is above zero with a "[VIP]" marker. For
 * alliance, guild and gens messages the channel prefix is kept in front of the marker.
 */
using RENVOLOR.GameLogic.Views;
namespace RENVOLOR.GameLogic.PlugIns.Vip;

public static class VipChat
{
    public static string Mark(Player sender, string message, ChatMessageType type)
    {
        if (sender.Attributes?[Attributes.Stats.IsVip] is not > 0F
            || type is ChatMessageType.GlobalNotification or ChatMessageType.Command)
        {
            return message;
        }

        var prefix = type switch
        {
            ChatMessageType.Alliance => "@@",
            ChatMessageType.Guild    => "@",
            ChatMessageType.Gens     => "$",
            _                        => string.Empty,
        };
        // Example: the guild message "@hi" becomes "@[VIP] hi", and "hi" sent on guild also
        // becomes "@[VIP] hi".
        var content = prefix.Length != 0
                          && message.StartsWith(prefix,
                                                StringComparison.Ordinal)
                          ? message[prefix.Length..]
                          : message;
        return $"{prefix}[VIP] {content}";
    }
}
