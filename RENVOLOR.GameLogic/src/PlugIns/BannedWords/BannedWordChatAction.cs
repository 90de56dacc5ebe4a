namespace RENVOLOR.GameLogic.PlugIns.BannedWords;

/// <summary>
/// Names how a banned word is handled in chat messages.
/// </summary>
public enum BannedWordChatAction
{
    /// <summary>
    /// Censor is 0, the default when no action is set.
    /// </summary>
    Censor,
    Block
}
