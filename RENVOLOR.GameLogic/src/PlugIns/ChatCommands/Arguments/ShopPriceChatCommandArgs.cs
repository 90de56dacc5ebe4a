namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;

/// <summary>
/// The arguments of a chat command.
/// </summary>
public class ShopPriceChatCommandArgs : ArgumentsBase
{
    /// <summary>
    /// Gets or sets the slot.
    /// </summary>
    [Argument("slot", false)]
    public int Slot { get; set; }

    /// <summary>
    /// Gets or sets the amount.
    /// </summary>
    [Argument("amount", false)]
    public int Amount { get; set; }

    /// <summary>
    /// Gets or sets the currency.
    /// </summary>
    [Argument("currency", false)]
    public string? Currency { get; set; }
}
