/*
 * Answers website requests for a character's mission board and for claims, replying with a status
 * word, optional board JSON and an online flag. ReadAsync checks the world, account ownership and
 * the plug-in, then builds a snapshot. ClaimAsync runs ReadAsync first as its gate, accepts four
 * actions and requires the character to be logged in live. The claim runs inside the player's
 * persistence-exclusive section, where identity is checked again, and the reply carries the
 * refreshed board together with the action result.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Offline;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.Missions;

public sealed class WebsiteMissionActions
{
    private readonly IGameContext context;

    public WebsiteMissionActions(IGameContext context)
    {
        this.context = context;
    }

    /// <summary>Returns the character's board without changing the stored mission state.</summary>
    public async ValueTask<WebsiteMissionsReply> ReadAsync(WebsiteMissionSubject subject, CancellationToken cancellationToken)
    {
        // A subject that names a different game configuration is refused before any lookup.
        if (this.context.Configuration.GetId() != subject.ConfigurationId) return new("wrong-world");
        if (!await this.OwnsCharacterAsync(subject, cancellationToken).ConfigureAwait(false)) return new("missing");
        MissionsPlugIn? missions = MissionsPlugIn.Get(this.context);
        if (missions is null) return new("off");
        Player? player = await this.FindLivePlayerAsync(subject, cancellationToken).ConfigureAwait(false);
        return this.Board(missions, subject, online: player is not null);
    }

    public async ValueTask<WebsiteMissionsReply> ClaimAsync(
        WebsiteMissionSubject subject, string action, string argument, CancellationToken cancellationToken)
    {
        // Reusing ReadAsync applies every ownership and plug-in check to claims, and its board is
        // the one that failure replies carry.
        WebsiteMissionsReply current = await this.ReadAsync(subject, cancellationToken).ConfigureAwait(false);
        if (current.Status != "ok") return current;
        // Only these four actions pass, and an argument over 64 characters is refused; the
        // unchanged board comes back with status invalid.
        if (action is not ("mission" or "streak" or "calendar" or "invite") || argument.Length > 64)
            return new("invalid", current.BoardJson, current.CharacterOnline);
        Player? player = await this.FindLivePlayerAsync(subject, cancellationToken).ConfigureAwait(false);
        // An owned but offline character keeps the board from the read; only the status and the
        // online flag change.
        if (player is null) return current with { Status = "offline", CharacterOnline = false };
        MissionsPlugIn? missions = MissionsPlugIn.Get(this.context);
        if (missions is null) return new("off");
        cancellationToken.ThrowIfCancellationRequested();
        return await player.RunPersistenceExclusiveAsync(async () =>
        {
            cancellationToken.ThrowIfCancellationRequested();
            // This is checked again inside the exclusive section because the player may have
            // disconnected or switched character or account while waiting for it.
            if (!player.IsConnected || player.SelectedCharacter?.Id != subject.CharacterId ||
                player.Account?.GetId() != subject.AccountId) return new WebsiteMissionsReply("offline");
            // After the whitelist, only invite reaches the default arm; each result is reported as
            // the ToString of the value the plug-in returns.
            string result = action switch
            {
                "mission" => (await missions.ClaimMissionAsync(player, argument).ConfigureAwait(false)).ToString(),
                "streak" => (await missions.ClaimStreakAsync(player).ConfigureAwait(false)).ToString(),
                "calendar" => (await missions.ClaimCalendarAsync(player).ConfigureAwait(false)).ToString(),
                _ => (await missions.EnterInviteAsync(player, argument).ConfigureAwait(false)).ToString()
            };
            return this.Board(missions, subject, online: true,
                new MissionBoardEvent(action, result));
        }, cancellationToken).ConfigureAwait(false);
    }

    private WebsiteMissionsReply Board(MissionsPlugIn missions,
        WebsiteMissionSubject subject, bool online, MissionBoardEvent? boardEvent = null)
    {
        string board = WebsiteMissionSnapshot.Read(missions.GetEngine(), subject.CharacterId.ToString(),
            subject.LoginName, this.context.Configuration, DateTime.UtcNow, boardEvent).ToJsonString();
        // The limit counts UTF-16 characters of the JSON string (131072 = 128 × 1024), not bytes;
        // an oversized board is replaced by status too-large with no JSON.
        return board.Length > 131_072 ? new("too-large", null, online) : new("ok", board, online);
    }

    private async ValueTask<bool> OwnsCharacterAsync(WebsiteMissionSubject subject, CancellationToken cancellationToken)
    {
        // Cheap checks come first: an empty or over-ten-character login name, or an empty id,
        // fails without opening a persistence context.
        if (string.IsNullOrEmpty(subject.LoginName) || subject.LoginName.Length > 10 ||
            subject.AccountId == Guid.Empty || subject.CharacterId == Guid.Empty) return false;
        using IPlayerContext persistence = this.context.PersistenceContextProvider.CreateNewPlayerContext(this.context.Configuration);
        Account? account = await persistence.GetAccountByLoginNameAsync(subject.LoginName, cancellationToken).ConfigureAwait(false);
        // The account must exist, must not be a bot or be Locked or Deleted, must have the given
        // id and must contain the character.
        return account is not null && !account.IsBot && account.State is not (AccountState.Locked or AccountState.Deleted) &&
            account.GetId() == subject.AccountId && account.Characters.Any(c => c.GetId() == subject.CharacterId);
    }

    private async ValueTask<Player?> FindLivePlayerAsync(
        WebsiteMissionSubject subject, CancellationToken cancellationToken)
    {
        // WaitAsync lets cancellation end the wait for the player list. Offline and template
        // players never count as live, and both the account and the selected character must match.
        return (await this.context.GetPlayersAsync().AsTask().WaitAsync(cancellationToken).ConfigureAwait(false)).FirstOrDefault(p =>
            p.IsConnected && p is not OfflinePlayer && !p.IsTemplatePlayer &&
            p.Account?.GetId() == subject.AccountId && p.SelectedCharacter?.Id == subject.CharacterId);
    }
}
