namespace RENVOLOR.GameLogic.PlugIns.Community;

/// <summary>One player as an entry reads them: a character to mention, and whether there is a link to offer.</summary>
/// <param name="DiscordLinkAvailable">False when the Discord bot is off — then there is no link to build, and none is offered.</param>
public sealed record CommunityPlayerFacts(
    string Login,
    string Character,
    bool DiscordLinkAvailable,
    bool DiscordLinked)
{
    /// <summary>Whether someone is signed in: there is a login to answer for.</summary>
    public bool LoggedIn => Login.Length > 0;

    /// <summary>The characters the state is about: in the game, the one playing.</summary>
    public IReadOnlyList<string> Characters => [Character];
}
