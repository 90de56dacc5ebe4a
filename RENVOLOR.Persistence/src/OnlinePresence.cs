namespace RENVOLOR.Persistence;

/// <summary>
/// A character which is online on the server of another season.
/// </summary>
/// <param name="Login">The login name of the account.</param>
/// <param name="Character">The name of the character.</param>
/// <param name="Season">The season instance of the server.</param>
/// <param name="ServerId">The id of the game server.</param>
public sealed record OnlinePresence(string Login, string Character, string Season, int ServerId);
