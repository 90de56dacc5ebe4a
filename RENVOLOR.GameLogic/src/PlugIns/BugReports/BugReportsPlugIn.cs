using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.PlugIns.News;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using System.Text.Json.Nodes;

namespace RENVOLOR.GameLogic.PlugIns.BugReports;

[PlugIn]
[Guid("5E9C1A47-2D83-4B6F-9A05-C7E3B1D84F29")]
[Display(
    Name = nameof(Properties.PlugInResources.BugReportsPlugIn_Name),
    Description = nameof(Properties.PlugInResources.BugReportsPlugIn_Description),
    ResourceType = typeof(Properties.PlugInResources))]
public sealed class BugReportsPlugIn
    : IFeaturePlugIn, IPlayerStateChangedPlugIn, ISupportCustomConfiguration<BugReportsConfiguration>, ISupportDefaultCustomConfiguration
{
    /// <summary>
    /// What a granted confirmed-bug reward records as its granter. Kept as a
    /// constant next to the plug-in rather than echoed at each call site, so
    /// every grant names this exact source.
    /// </summary>
    public const string GrantedBy = "RENVOLOR bug reports";

    private static readonly TimeZoneInfo Sydney = NewsStore.ResolveSydneyZone();

    public BugReportsConfiguration Configuration { get; set; } = null!;

    /// <summary>
    /// Reports are stored outside the object. They used to be a field here, so
    /// editing a setting under the "Bug reports" node replaced the whole
    /// configuration and deleted every report that had been written.
    /// </summary>
    private BugReportStore? _store;
    private string? _storeFile;
    private readonly object _storeGate = new();

    /// <summary>
    /// Falls back to default settings while Configuration has not been assigned yet.
    /// </summary>
    private BugReportsConfiguration Settings => Configuration ?? new();

    /// <summary>
    /// The report file, opened (or created) the first time anything needs it,
    /// because the plug-in is registered before the server has a data
    /// directory to create. Recreated only when the configured file name
    /// changes, which keeps the cross-process lock it holds intact across
    /// every reload of the settings until then.
    /// </summary>
    internal BugReportStore Store
    {
        get
        {
            lock (_storeGate)
            {
                // Read on every access, so a settings reload that renames the file switches stores
                // on the next call.
                var file = Settings.FileName ?? string.Empty;
                if (_store is null || _storeFile != file)
                {
                    _store = BugReportStore.Open(file);
                    _storeFile = file;
                }

                return _store;
            }
        }
    }

    public static BugReportsPlugIn? Get(IGameContext? gameContext) => gameContext?.FeaturePlugIns.GetPlugIn<BugReportsPlugIn>();

    /// <summary>
    /// Timestamps are UTC in the file and Sydney time in the admin's lists, as
    /// everywhere else the owner reads a time.
    /// </summary>
    public static string SydneyText(DateTime utc) => TimeZoneInfo
        .ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), Sydney)
        .ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>
    /// Shapes one report for the central hub. <c>kind: "bug"</c> tells the hub
    /// this is a player report rather than a crash, so the two queues stay
    /// separate and the owner keeps confirmed bugs and crashes apart.
    ///
    /// <para>When the server does not share character names (the default), the
    /// character on the report is left empty, so a report carries nothing that
    /// identifies a player until the admin turns that on.</para>
    /// </summary>
    public static JsonObject HubMessage(BugReport report, bool shareCharacter)
    {
        ArgumentNullException.ThrowIfNull(report);

        return new JsonObject
        {
            ["kind"] = "bug",
            ["id"] = report.Id,
            ["category"] = report.Category,
            ["text"] = report.Text,
            ["server"] = report.Server,
            ["place"] = report.Place,
            ["status"] = report.Status.ToString(),
            ["info"] = report.Info,
            ["reply"] = report.Reply ?? string.Empty,
            ["character"] = shareCharacter ? report.Character : string.Empty,
            ["created"] = $"{SydneyText(report.CreatedUtc)} Sydney",
        };
    }

    public object CreateDefaultConfig() => new BugReportsConfiguration();

    /// <summary>
    /// Files a report for the character the player is playing.
    /// </summary>
    public (string English, string Vietnamese, bool Accepted) Submit(
        Player player,
        string category,
        string text,
        string? info)
    {
        var account = player.Account?.LoginName;
        var character = player.SelectedCharacter;

        // Refused before the store is touched, so a player without an account or character uses
        // none of the daily limit.
        if (account is not { Length: > 0 } || character is null)
            return ("Enter the game first.", "Hãy vào game trước.", false);

        // Server 0 when this context is not a game server context.
        var server = (player.GameContext as IGameServerContext)?.Id ?? 0;
        // Category is trimmed and lower-cased, so "UI " and "ui" count as one, and a missing
        // category becomes "other". Place is empty when the player is on no map.
        var report = new BugReport
        {
            Login = account,
            Character = character.Name ?? string.Empty,
            Server = $"{RenvolorSeasonInstance.Current} server {server}",
            Place = player.CurrentMap is { } map
                ? $"{map.Definition.Name.ValueInNeutralLanguage} ({player.Position.X}, {player.Position.Y})"
                : string.Empty,
            Category = (category ?? "other").Trim().ToLowerInvariant(),
            Text = text ?? string.Empty,
            // The captured text goes to the developer verbatim, so the most
            // this strips is what a reply box left over from typing a password
            // tends to hold: a line about passwords, or something that looks
            // like a ticket.
            Info = Clean(info),
        };

        var settings = Settings;
        var (stored, english, vietnamese) = Store.Mutate(data =>
        {
            // The same clock and zone go to LeftToday, so the count the page shows and the limit
            // applied here agree.
            var (found, foundEnglish, foundVietnamese) = BugReportEngine.Submit(data, report, settings, DateTime.UtcNow, Sydney);
            // The store is told of a change only when the engine stored the report; a refusal
            // still returns its messages for the player.
            return (found is not null, (found, foundEnglish, foundVietnamese));
        });

        if (stored is not null)
        {
            player.Logger.LogInformation(
                "Bug report {Id} from {Login}/{Character} ({Category}).",
                stored.Id, account, stored.Character, stored.Category);
        }

        return (english, vietnamese, stored is not null);
    }

    /// <summary>
    /// What the client shows on the bug-report page: how many the player has
    /// left today and which categories exist, so the screen and the server
    /// cannot disagree about either.
    /// </summary>
    public object StateOf(Player player)
    {
        var login = player.Account?.LoginName ?? string.Empty;
        var settings = Settings;

        // Text is cut for the list: a 350-character report shows its first 200 characters plus
        // "…". At most 20 of the player's own reports are listed.
        return Store.Read(data => new
        {
            remaining = BugReportEngine.LeftToday(data, login, settings, DateTime.UtcNow, Sydney),
            max = settings.MaxTextLength,
            categories = BugReportEngine.Categories,
            reward = settings.RewardConfirmedBugs && settings.RewardAmount > 0
                ? $"{settings.RewardAmount} {settings.RewardCoinType}"
                : null,
            mine = BugReportEngine.Mine(data, login, 20)
                .Select(r => new
                {
                    id = r.Id,
                    category = r.Category,
                    text = r.Text.Length > 200 ? r.Text[..200] + "…" : r.Text,
                    status = r.Status.ToString(),
                    duplicateOf = r.DuplicateOf,
                    reply = r.Reply,
                    created = SydneyText(r.CreatedUtc),
                    reward = r.RewardGiven,
                })
                .ToList(),
        });
    }

    /// <summary>
    /// Records the owner's decision and pays out if it was a confirmation.
    ///
    /// <para>The reward is committed into the file only _after_ the coins are
    /// actually credited, so a coin transaction that fails leaves the report
    /// unpaid rather than marked paid with nothing in the account.</para>
    /// </summary>
    public async ValueTask<bool> SetStatusAsync(
        IReadOnlyList<IGameContext> gameContexts,
        string id,
        BugReportStatus status,
        string? duplicateOf = null)
    {
        ArgumentNullException.ThrowIfNull(gameContexts);

        var settings = Settings;
        // The status is saved before any payment, so a failed grant leaves it confirmed with
        // RewardGiven at 0. Confirming again then retries the payment.
        var report = Store.Mutate(data =>
        {
            var found = BugReportEngine.SetStatus(data, id, status, duplicateOf);
            return (found is not null, found);
        });
        if (report is null)
            return false;

        // Fixed pays as well, so a report that skips Confirmed is still rewarded. Moving from
        // Confirmed to Fixed does not pay twice, because RewardGiven is then non-zero.
        if (status is BugReportStatus.Confirmed or BugReportStatus.Fixed)
        {
            if (settings.RewardConfirmedBugs && settings.RewardAmount > 0 && report.RewardGiven == 0
                && BugReportEngine.EarnsBugReward(report))
            {
                // Every context reaches the same shared database, so crediting
                // once per report is the part that matters: crediting once per
                // shard would multiply the reward by the number of servers.
                var first = gameContexts.FirstOrDefault();
                // With no context at all, nothing is paid, yet the status change stands and true
                // is returned.
                if (first is not null)
                {
                    // The grant carries a key unique to this report and lands
                    // in the ledger under the configured coin type, so the
                    // admin's coin tables can see what was paid out.
                    var grant = new CoinGrant(
                        LoginName: report.Login,
                        CoinType: settings.RewardCoinType,
                        Amount: settings.RewardAmount,
                        Reason: "Bug report " + report.Id,
                        Reference: "renvolor-bug-" + report.Id + "-" + report.CreatedUtc.Ticks);

                    if (await MissionCoinGranter.GrantRewardAsync(first, grant, GrantedBy).ConfigureAwait(false))
                    {
                        // The report is looked up again inside a new Mutate so the change is
                        // reported to the store; if the report is gone by then, nothing is
                        // written.
                        Store.Mutate(data =>
                        {
                            var fresh = BugReportEngine.Find(data, report.Id);
                            // Records the amount captured at the start of the call, so a later
                            // settings change does not alter what the report says was paid.
                            if (fresh is not null)
                                fresh.RewardGiven = settings.RewardAmount;
                            return (fresh is not null, true);
                        });
                    }
                }
            }
        }

        // Runs after the reward is recorded, so the notice the player gets already includes the
        // coins.
        await TellAsync(gameContexts, report.Login).ConfigureAwait(false);
        return true;
    }

    public async ValueTask<bool> ReplyAsync(IReadOnlyList<IGameContext> gameContexts, string id, string? text)
    {
        var report = Store.Mutate(data =>
        {
            var found = BugReportEngine.Reply(data, id, text, DateTime.UtcNow);
            return (found is not null, found);
        });
        if (report is null)
            return false;

        await TellAsync(gameContexts, report.Login).ConfigureAwait(false);
        return true;
    }

    /// <summary>
    /// Marks a report for the weekly forwarding pass and tries once right now.
    /// The marking is immediate and recorded, so a report is queued only once.
    ///
    /// <para>The outcome of the immediate attempt is not recorded: the weekly
    /// pass picks the marked report up either way.</para>
    /// </summary>
    public async Task<(bool Sent, string? message)> ForwardAsync(string id, string? licensee)
    {
        var settings = Settings;
        var (report, alreadyQueued) = Store.Mutate(data =>
        {
            var found = BugReportEngine.Find(data, id);
            // An unknown, already-queued or non-forwardable report changes nothing. Any report
            // that was found comes back flagged as already queued.
            if (found is null || found.QueuedUtc is not null || !BugReportEngine.MayBeForwarded(found))
                return (false, (found, found is not null));

            // Set before the send starts, so a second click during the send is refused, and the
            // weekly pass finds the report even if this attempt fails.
            found.QueuedUtc = DateTime.UtcNow;
            return (true, (found, false));
        });

        if (report is null)
            return (false, "There's no such report.");
        // Checked before the queued flag, so a cheating report gets this answer rather than
        // "already waiting".
        if (!BugReportEngine.MayBeForwarded(report))
            return (false, "A cheating report stays with this server's admins; it is never sent to the developer.");
        if (alreadyQueued)
            return (false, "It is already waiting for the weekly report.");

        if (BugReportForwarder.IsDiscordWebhook(settings.DeveloperWebhookUrl))
        {
            await BugReportForwarder.SendAsync(
                settings.DeveloperWebhookUrl,
                report,
                licensee,
                settings.ShareCharacterNames).ConfigureAwait(false);
        }

        // True means queued. The outcome of the immediate send, or the lack of a webhook, does not
        // change it.
        return (true, null);
    }

    /// <summary>
    /// Admin-approved reports that the hub does not have yet, as <c>(id, body)</c>
    /// pairs ready to send to the hub, at most 50 at a time.
    /// </summary>
    public List<(string Id, JsonObject Body)> QueuedForDeveloper()
    {
        var share = Settings.ShareCharacterNames;
        // File order, and the filter is applied before the 50-item cut, so later reports go out on
        // following passes.
        return Store.Read(data => data.Reports
            .Where(r => r.QueuedUtc is not null && r.ForwardedUtc is null && BugReportEngine.MayBeForwarded(r))
            .Take(50)
            .Select(r => (r.Id, HubMessage(r, share)))
            .ToList());
    }

    /// <summary>Records which reports the hub has accepted.</summary>
    public void MarkSentToDeveloper(IReadOnlyCollection<string> ids)
    {
        var now = DateTime.UtcNow;
        Store.Mutate(data =>
        {
            var changed = false;
            foreach (var report in data.Reports.Where(r => ids.Contains(r.Id)))
            {
                report.ForwardedUtc = now;
                changed = true;
            }

            // Ids that match no report are ignored. When none match, the store is not told of a
            // change.
            return (changed, true);
        });
    }

    /// <summary>
    /// Counts one automatic error against its group, opening the group the
    /// first time the server sees it.
    /// </summary>
    public AutoErrorEngine.Outcome SubmitAutomatic(Player player, string fingerprint, AutoErrorSample sample)
    {
        ArgumentNullException.ThrowIfNull(sample);

        var account = player.Account?.LoginName;
        // Nothing is counted for a player without an account.
        if (account is not { Length: > 0 })
            return AutoErrorEngine.Outcome.Invalid;

        var settings = Settings;
        var (outcome, group) = Store.Mutate(data =>
        {
            var (result, found) = AutoErrorEngine.Submit(data, account, fingerprint, sample, settings, DateTime.UtcNow, Sydney);
            return (found is not null, (result, found));
        });

        // Only a newly counted error is logged; refusals and other outcomes are not.
        if ((outcome is AutoErrorEngine.Outcome.NewGroup or AutoErrorEngine.Outcome.Added) && group is not null)
            player.Logger.LogInformation("Automatic error report {Id} ({Kind})", group.Id, group.Kind);

        return outcome;
    }

    /// <summary>Automatic groups, in the engine's order by count.</summary>
    public List<AutoErrorGroup> AutoGroups() => Store.Read(data =>
    {
        var groups = AutoErrorEngine.ByCount(data);
        // Refresh each group's status from what the outbox already holds for
        // this season, without a new round trip to the hub.
        foreach (var group in groups)
            AutoErrorOutbox.ReadStatus(group, RenvolorSeasonInstance.Current);
        return groups;
    });

    public bool SetAutoStatus(string id, AutoErrorStatus status) =>
        Store.Mutate(data =>
        {
            var group = AutoErrorEngine.SetStatus(data, id, status);
            return (group is not null, group is not null);
        });

    /// <summary>
    /// Owner-approves an automatic error into the developer's outbox.
    ///
    /// <para>The group enters the <see cref="AutoErrorOutbox"/>, from which it
    /// is carried to the hub. The server never forwards on its own; the owner
    /// has to click this first.</para>
    /// </summary>
    public (bool Sent, string? message) ForwardAuto(string id)
    {
        // Without a host credential the hub refuses the report, so queueing is
        // pointless. Refuse up front instead.
        if (!DeveloperHub.CanForwardAutomaticErrors)
            return (false, "Automatic error forwarding requires a host credential.");

        // Runs under Read, so the report store is not told of any change here.
        return Store.Read(data =>
        {
            var group = AutoErrorEngine.Find(data, id);
            if (group is null)
                return (false, "There's no such error.");

            if (!AutoErrorOutbox.TryApprove(group, RenvolorSeasonInstance.Current))
                return (false, "This error has already been approved or the queue is full.");

            return (true, (string?)null);
        });
    }

    /// <summary>
    /// Reverses file order, so the most recently stored report comes first. The list is a copy
    /// taken under the store's read.
    /// </summary>
    public List<BugReport> All() =>
        Store.Read(data => data.Reports.AsEnumerable().Reverse().ToList());

    public async ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        // Pending notices are delivered only on entering the world; every other state change is
        // ignored.
        if (currentState != PlayerState.EnteredWorld)
            return;

        var account = player.Account?.LoginName;
        if (account is { Length: > 0 })
            await TellPlayerAsync(player, account).ConfigureAwait(false);
    }

    /// <summary>
    /// Removes lines that name a credential outright.
    ///
    /// <para>Deliberately narrow. An NPC reply box holds replies to NPCs, so a
    /// generic block on punctuation or on words such as <c>pass</c> would
    /// damage the reports that matter. What this protects against is the
    /// specific accident: a player typing a password into a field they believe
    /// is a chat box.</para>
    /// </summary>
    private static string Clean(string? info)
    {
        if (string.IsNullOrEmpty(info))
            return string.Empty;

        // A matching line is dropped whole, in any letter case: "hi\nMy Password: x\nbye" keeps
        // "hi\nbye". Only the ends of the result are trimmed.
        var lines = info.Split('\n')
            .Where(l => !l.Contains("password", StringComparison.OrdinalIgnoreCase)
                     && !l.Contains("ticket", StringComparison.OrdinalIgnoreCase));
        return string.Join('\n', lines).Trim();
    }

    /// <summary>
    /// Any status not listed here is shown as waiting.
    /// </summary>
    private static string StatusText(BugReport report, bool vi) => report.Status switch
    {
        BugReportStatus.Confirmed => vi ? "đã được xác nhận" : "was confirmed",
        BugReportStatus.Fixed => vi ? "đã được sửa" : "is fixed",
        BugReportStatus.NotABug => vi ? "không phải lỗi" : "isn't a bug",
        BugReportStatus.Duplicate => vi ? "trùng với " + report.DuplicateOf : "repeats " + report.DuplicateOf,
        _ => vi ? "đang chờ xem" : "is waiting",
    };

    /// <summary>
    /// Tells the player right away if they are online, and otherwise leaves it
    /// for them to be told when they next enter the world.
    /// </summary>
    private async ValueTask TellAsync(IReadOnlyList<IGameContext> gameContexts, string login)
    {
        foreach (var context in gameContexts)
        {
            var players = await context.GetPlayersAsync().ConfigureAwait(false);
            foreach (var player in players)
            {
                // Login names are compared ignoring case, and only a player already in the world
                // is told.
                if (!string.Equals(player.Account?.LoginName, login, StringComparison.OrdinalIgnoreCase)
                    || player.PlayerState.CurrentState != PlayerState.EnteredWorld)
                {
                    continue;
                }

                await TellPlayerAsync(player, login).ConfigureAwait(false);
                // Stops at the first matching session. TakeUnseen empties the queue, so another
                // session would have nothing left to show.
                return;
            }
        }
    }

    private async ValueTask TellPlayerAsync(Player player, string login)
    {
        // The notices are taken out of the store before any message is shown, so a second call has
        // nothing to repeat.
        var unseen = Store.Mutate(data =>
        {
            var found = BugReportEngine.TakeUnseen(data, login);
            return (found.Count > 0, found);
        });
        // Vietnamese only when the player's culture is "vi"; everyone else gets English.
        var vi = player.Culture.TwoLetterISOLanguageName == "vi";

        foreach (var report in unseen)
        {
            var text = vi
                ? $"Báo lỗi {report.Id} {StatusText(report, vi: true)}."
                : $"Bug report {report.Id} {StatusText(report, vi: false)}.";
            // The reward line appears only once coins were actually recorded for the report.
            if (report.RewardGiven > 0)
                text += vi ? $" Thưởng: {report.RewardGiven} xu." : $" Reward: {report.RewardGiven} coins.";
            if (!string.IsNullOrWhiteSpace(report.Reply))
                text += vi ? " Trả lời: " + report.Reply : " Answer: " + report.Reply;

            await player.ShowBlueMessageAsync(text).ConfigureAwait(false);
        }
    }
}
