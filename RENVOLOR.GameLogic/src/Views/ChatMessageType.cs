namespace RENVOLOR.GameLogic.Views;

/// <summary>
/// The type of a chat message.
/// </summary>
public enum ChatMessageType
{
    /// <summary>
    /// A normal message to the players around.
    /// </summary>
    Normal,

    /// <summary>
    /// A whisper message to one player.
    /// </summary>
    Whisper,

    /// <summary>
    /// A message to the party.
    /// </summary>
    Party,

    /// <summary>
    /// A message to the guild.
    /// </summary>
    Guild,

    /// <summary>
    /// A message to the guild alliance.
    /// </summary>
    Alliance,

    /// <summary>
    /// A message to the gens members.
    /// </summary>
    Gens,

    /// <summary>
    /// A notification to all players.
    /// </summary>
    GlobalNotification,

    /// <summary>
    /// A chat command.
    /// </summary>
    Command,
}
