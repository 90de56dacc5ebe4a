namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.Interfaces;

/// <summary>
/// The channel through which the website reads and claims the missions of an account's character on this game server;
/// the work is done by <see cref="WebsiteMissionActions"/> over the game context.
/// </summary>
public sealed partial class GameServer : IWebsiteAccountGameServer
{
    private WebsiteMissionActions? _websiteMissions;

    private WebsiteMissionActions WebsiteMissions => this._websiteMissions ??= new WebsiteMissionActions(this.Context);

    /// <inheritdoc />
    public ValueTask<WebsiteMissionsReply> ReadWebsiteMissionsAsync(WebsiteMissionSubject subject, CancellationToken cancellationToken)
        => this.WebsiteMissions.ReadAsync(subject, cancellationToken);

    /// <inheritdoc />
    public ValueTask<WebsiteMissionsReply> ClaimWebsiteMissionsAsync(WebsiteMissionSubject subject, string action, string argument, CancellationToken cancellationToken)
        => this.WebsiteMissions.ClaimAsync(subject, action, argument, cancellationToken);
}
