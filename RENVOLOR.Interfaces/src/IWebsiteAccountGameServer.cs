namespace RENVOLOR.Interfaces;

/// <summary>
/// The channel of a game server through which the website reads and claims the missions of an
/// account's character.
/// </summary>
public interface IWebsiteAccountGameServer
{
    /// <summary>Reads the mission board of the character without changing it.</summary>
    /// <param name="subject">The account and character the board is read for.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The reply of the game server.</returns>
    ValueTask<WebsiteMissionsReply> ReadWebsiteMissionsAsync(WebsiteMissionSubject subject, CancellationToken cancellationToken);

    /// <summary>Claims a mission reward, a streak, the calendar or an invite for the character while he is online.</summary>
    /// <param name="subject">The account and character the claim is made for.</param>
    /// <param name="action">The action: "mission", "streak", "calendar" or "invite".</param>
    /// <param name="argument">The argument of the action, e.g. the mission id.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The reply of the game server.</returns>
    ValueTask<WebsiteMissionsReply> ClaimWebsiteMissionsAsync(WebsiteMissionSubject subject, string action, string argument, CancellationToken cancellationToken);
}

/// <summary>
/// Whom a website mission request is for: the game configuration (world), the account, the
/// character and the login name of the account.
/// </summary>
/// <param name="ConfigurationId">The id of the game configuration of the world.</param>
/// <param name="AccountId">The id of the account.</param>
/// <param name="CharacterId">The id of the character.</param>
/// <param name="LoginName">The login name of the account.</param>
public sealed record WebsiteMissionSubject(Guid ConfigurationId, Guid AccountId, Guid CharacterId, string LoginName);

/// <summary>
/// The reply of a game server to a website mission request.
/// </summary>
/// <param name="Status">The status: "ok", "wrong-world", "missing", "off", "offline", "invalid", "too-large" or "unavailable".</param>
/// <param name="BoardJson">The mission board as JSON, when one is sent.</param>
/// <param name="CharacterOnline">Whether the character is online.</param>
public sealed record WebsiteMissionsReply(string Status, string? BoardJson = null, bool CharacterOnline = false);
