/*
 * Arguments for the account-safety chat commands: an optional on/off value and an optional pin.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands;

public class AccountSafetyChatCommandArgs : ArgumentsBase
{
    /// <summary>The on/off value.</summary>
    [Argument("value", false)]
    public string? Value { get; set; }

    /// <summary>The pin.</summary>
    [Argument("pin", false)]
    public string? Pin { get; set; }
}
