namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments;

/// <summary>
/// The arguments of a chat command.
/// </summary>
public class ChangeLanguageChatCommandArgs : ArgumentsBase
{
    /// <summary>
    /// Gets or sets the iso language code.
    /// </summary>
    [Argument("isoCode")]
    [ValueReference(ChatCommandValueReference.LanguageIsoCode)]
    public string IsoLanguageCode { get; set; } = string.Empty;
}
