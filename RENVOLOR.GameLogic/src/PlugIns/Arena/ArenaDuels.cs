/*
 * Runs ranked 1v1 duels from queue to result. Join puts players in an in-memory queue and
 * MatchAsync pairs them. StartAsync then claims a duel room, and the room's Finished callback
 * calls RecordAsync, which changes ratings in the arena store and, when a shared database exists,
 * points and ratings there too. The queue and the set of pairs still waiting for a room are shared
 * state and are only touched under one lock. A separate flag keeps matching passes from
 * overlapping.
 */
using System.Text.Json;
using Microsoft.Extensions.Logging;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;

namespace RENVOLOR.GameLogic.PlugIns.Arena;

/// <summary>Ranked 1v1 duels: a rating queue that pairs two players into a best-of-3 duel.
/// Results and ratings are kept in the arena store.</summary>
public sealed class ArenaDuels
{
    /// <summary>
    /// Set as the room's MaximumScore, so the first fighter to score two wins the best-of-3.
    /// </summary>
    public const int RoundsToWin = 2;

    /// <summary>The Sydney time zone the daily points date is taken in.</summary>
    private static readonly TimeZoneInfo SydneyZone = ResolveSydney();

    private readonly ArenaStore _store;
    /// <summary>
    /// Marked volatile and always replaced whole, so RecordAsync on another thread sees the latest
    /// configuration without taking the lock.
    /// </summary>
    private volatile ArenaConfiguration _configuration;
    private readonly object _gate = new();
    /// <summary>
    /// Since is when the player joined or was requeued; MatchAsync turns it into a wait time that
    /// widens the rating gap it accepts.
    /// </summary>
    private readonly List<(Player Player, DateTime Since)> _queue = new();
    /// <summary>
    /// Holds players taken off the queue by MatchAsync but not yet given a room. StartAsync
    /// requeues only players still in this set, so a Leave during that window cancels the requeue.
    /// </summary>
    private readonly HashSet<Player> _starting = new();
    /// <summary>
    /// Set to 1 while a MatchAsync pass runs, through Interlocked.
    /// </summary>
    private int _matching;

    public ArenaDuels(string fileName, ArenaConfiguration? configuration = null)
    {
        _store = ArenaStore.Open(fileName);
        _configuration = configuration ?? new ArenaConfiguration();
    }

    public void UpdateConfiguration(ArenaConfiguration? configuration)
        => _configuration = configuration ?? new ArenaConfiguration();

    public ArenaStore Store => _store;

    public int Waiting { get { lock (_gate) return _queue.Count; } }

    /// <summary>The leaderboards as JSON: top players all-time and this week, and the guilds.</summary>
    public static string LeaderboardJson(ArenaStore store)
    {
        ArgumentNullException.ThrowIfNull(store);
        var now = DateTime.UtcNow;
        // The top 50 all-time and weekly player rows come back from one read.
        var (rows, weekRows) = store.Read(d => ArenaRanking.Leaderboards(d, now, 50));
        var week = ArenaRanking.WeekKey(now);
        // The guilds are copied to a list inside the read, so the sorting below runs on a snapshot
        // outside the store.
        var snapshot = store.Read(d => d.Guilds.Values.ToList());
        // Counters of a guild whose Week differs from the current key are stale and skipped here
        // rather than reset. Guilds with no weekly games are skipped as well. The order is most
        // wins, then fewest losses, then name.
        var guilds = snapshot
            .Where(g => g.Week == week && g.WeekWins + g.WeekLosses > 0)
            .OrderByDescending(g => g.WeekWins).ThenBy(g => g.WeekLosses).ThenBy(g => g.Name, StringComparer.Ordinal)
            .Select(g => new { name = g.Name, wins = g.WeekWins, losses = g.WeekLosses })
            .Take(20).ToList();
        // Guilds with no games at all are included here, ordered by the all-time counters.
        var alltimeGuilds = snapshot
            .OrderByDescending(g => g.Wins).ThenBy(g => g.Losses).ThenBy(g => g.Name, StringComparer.Ordinal)
            .Select(g => new { name = g.Name, wins = g.Wins, losses = g.Losses, draws = g.Draws })
            .Take(20).ToList();
        object Row(ArenaPlayerRecord r) => new
        { name = r.CharacterName, kit = r.ClassName, rating = r.Rating, wins = r.Wins,
          losses = r.Losses, week_wins = r.WeekWins, week_losses = r.WeekLosses };
        // The board is sorted by wins, so bracketWeekly is the top weekly guild's name, or null
        // when no guild has a weekly win.
        return JsonSerializer.Serialize(new
        {
            week,
            alltime = rows.Select(Row),
            weekly = weekRows.Select(Row),
            bracketWeekly = guilds.FirstOrDefault(g => g.wins > 0)?.name,
            guilds,
            alltimeGuilds
        });
    }

    public bool IsQueued(Player player)
    {
        lock (_gate) return _queue.Any(e => ReferenceEquals(e.Player, player));
    }

    /// <summary>Queue for a ranked duel. Returns the player message in English and Vietnamese.</summary>
    public (string En, string Vi) Join(Player player)
    {
        // A player already in a duel is refused. A repeated Join while queued keeps the first
        // Since, so the wait is not reset.
        if (player.DuelRoom != null)
        {
            return ("You're in a duel already.", "Bạn đang đấu tay đôi rồi.");
        }
        lock (_gate)
        {
            if (_queue.All(e => !ReferenceEquals(e.Player, player))) _queue.Add((player, DateTime.UtcNow));
        }
        return ("Looking for a ranked 1v1 opponent...", "Đang tìm đối thủ đấu xếp hạng 1v1...");
    }

    public bool Leave(Player player)
    {
        lock (_gate)
        {
            // Clearing _starting makes a pending requeue in StartAsync skip this player. The
            // method returns true only if the player was still in the queue.
            _starting.Remove(player);
            return _queue.RemoveAll(e => ReferenceEquals(e.Player, player)) > 0;
        }
    }

    /// <summary>Pairs queued players on the same map whose rating gap is within what the
    /// longer-waiting player's wait allows, closest rating first.</summary>
    public async ValueTask MatchAsync(ILogger logger)
    {
        // A second caller returns at once instead of waiting for the running pass.
        if (Interlocked.Exchange(ref _matching, 1) == 1) return;
        try
        {
            var now = DateTime.UtcNow;
            var pairs = new List<(Player A, Player B)>();
            lock (_gate)
            {
                // Entries with no character, no connection or an active duel are dropped for good;
                // they must Join again.
                _queue.RemoveAll(e => e.Player.SelectedCharacter == null || !e.Player.IsConnected || e.Player.DuelRoom != null);
                // All queued ratings are taken in one store read. A player without an account is
                // looked up under an empty login.
                var ratings = _store.Read(d => _queue.ToDictionary(
                    e => e.Player, e => ArenaRanking.Of(d, e.Player.Account?.LoginName ?? string.Empty, now).Rating));
                // Players who are dead or not in the world stay queued but skip this pass. Oldest
                // entries come first so the longest-waiting player picks first.
                var waiting = _queue.Where(e => e.Player.PlayerState.CurrentState == PlayerState.EnteredWorld && e.Player.IsAlive)
                    .OrderBy(e => e.Since).ToList();
                var taken = new HashSet<Player>();
                foreach (var (candidate, since) in waiting)
                {
                    if (taken.Contains(candidate)) continue;
                    // Only the candidate's wait sets the allowed gap. For example, 1500 against
                    // 1540 pairs only once the allowed gap is at least 40.
                    var allowed = ArenaRanking.MatchGap(now - since);
                    // The opponent must be on the same map object and on a different login,
                    // compared without case. Two players who both lack an account compare as equal
                    // logins and are never paired.
                    var opponent = waiting
                        .Where(e => !ReferenceEquals(e.Player, candidate) && !taken.Contains(e.Player)
                            && ReferenceEquals(e.Player.CurrentMap, candidate.CurrentMap)
                            && !string.Equals(e.Player.Account?.LoginName, candidate.Account?.LoginName, StringComparison.OrdinalIgnoreCase)
                            && Math.Abs(ratings[e.Player] - ratings[candidate]) <= allowed)
                        .OrderBy(e => Math.Abs(ratings[e.Player] - ratings[candidate])).Select(e => e.Player).FirstOrDefault();
                    if (opponent == null) continue;
                    taken.Add(candidate);
                    taken.Add(opponent);
                    pairs.Add((candidate, opponent));
                }
                // Paired players leave the queue and enter _starting under the same lock, so there
                // is no moment where they are in neither.
                _queue.RemoveAll(e => taken.Contains(e.Player));
                _starting.UnionWith(taken);
            }
            // Starts run one after another outside the lock, and the matching flag stays set until
            // all of them finish.
            foreach (var (a, b) in pairs) await StartAsync(a, b, logger).ConfigureAwait(false);
        }
        finally
        {
            // Cleared in finally, so an exception during a start does not stop later passes.
            Interlocked.Exchange(ref _matching, 0);
        }
    }

    /// <summary>The arena state of one player: rating, record, queue and both boards.</summary>
    public object StateOf(Player player)
    {
        var now = DateTime.UtcNow;
        var login = player.Account?.LoginName ?? string.Empty;
        // A player without an account gets the record stored under the empty login.
        var (self, rows, weekRows) = _store.Read(d => (ArenaRanking.Of(d, login, now),
            ArenaRanking.Leaderboards(d, now, 10).Item1, ArenaRanking.Leaderboards(d, now, 10).Item2));
        object Row(ArenaPlayerRecord c) => new { name = c.CharacterName, kit = c.ClassName,
            rating = c.Rating, wins = c.Wins, losses = c.Losses, week_wins = c.WeekWins, week_losses = c.WeekLosses };
        // IsQueued and Waiting each take the lock separately, so these two values can come from
        // slightly different moments.
        return new { rating = self.Rating, wins = self.Wins, losses = self.Losses,
            week_wins = self.WeekWins, week_losses = self.WeekLosses,
            queued = IsQueued(player), duel = player.DuelRoom != null, waiting = Waiting,
            alltime = rows.Select(Row).ToList(), weekly = weekRows.Select(Row).ToList() };
    }

    /// <summary>Applies a finished ranked duel — the one place ratings change.</summary>
    internal async ValueTask RecordAsync(Player winner, Player loser)
    {
        var now = DateTime.UtcNow;
        // The before ratings are read inside the same mutation as Record, so each Delta reflects
        // exactly this result. For example, a winner going 1500 to 1516 gets +16 and a loser going
        // 1480 to 1464 shows (-16).
        var (o, l) = _store.Mutate(d =>
        {
            // Each side's rating before this result.
            var before = (ArenaRanking.Of(d, winner.Account?.LoginName ?? string.Empty, now).Rating,
                          ArenaRanking.Of(d, loser.Account?.LoginName ?? string.Empty, now).Rating);
            var (w, ls) = ArenaRanking.Record(d,
                (winner.Account?.LoginName ?? winner.Name, winner.Name, ClassOf(winner)),
                (loser.Account?.LoginName ?? loser.Name, loser.Name, ClassOf(loser)), now);
            return (true, ((Rating: w.Rating, Delta: w.Rating - before.Item1), (Rating: ls.Rating, Delta: ls.Rating - before.Item2)));
        });
        // Points and ratings go to the shared database when there is one.
        var earned = 0;
        var lostPoints = 0;
        // Without a shared database, earned and lostPoints stay 0 and the messages show +0.
        if (ArenaShared.Current is { } shared)
        {
            var date = TimeZoneInfo.ConvertTimeFromUtc(now, SydneyZone).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            try
            {
                var winnerLogin = winner.Account?.LoginName;
                if (!string.IsNullOrEmpty(winnerLogin))
                {
                    // The messages show the points AddPoints returns, with the daily cap keyed by
                    // the Sydney date.
                    earned = shared.AddPoints(winnerLogin, _configuration.PointsPerWin, _configuration.DailyPointsCap, date);
                    shared.SetRating(winnerLogin, o.Rating);
                }
                var loserLogin = loser.Account?.LoginName;
                if (!string.IsNullOrEmpty(loserLogin))
                {
                    lostPoints = shared.AddPoints(loserLogin, _configuration.PointsPerLoss, _configuration.DailyPointsCap, date);
                    shared.SetRating(loserLogin, l.Rating);
                }
            }
            catch (Exception ex)
            {
                // The local ratings are already saved and the messages still go out. Points set
                // before the failure keep their values, and later ones stay 0.
                winner.Logger.LogError(ex, "Arena: the points and ratings couldn't be saved to the shared database.");
            }
        }
        await ShowAsync(winner, $"You won the ranked 1v1! Rating {o.Rating} (+{o.Delta}), +{earned} arena points.",
            $"Bạn thắng trận xếp hạng 1v1! Điểm {o.Rating} (+{o.Delta}), +{earned} điểm Đấu trường.").ConfigureAwait(false);
        await ShowAsync(loser, $"You lost the ranked 1v1. Rating {l.Rating} ({l.Delta}), +{lostPoints} arena points.",
            $"Bạn thua trận xếp hạng 1v1. Điểm {l.Rating} ({l.Delta}), +{lostPoints} điểm Đấu trường.").ConfigureAwait(false);
    }

    // IANA name first, the Windows name as the fallback.
    private static TimeZoneInfo ResolveSydney()
    {
        try
        {
            return TimeZoneInfo.FindSystemTimeZoneById("Australia/Sydney");
        }
        catch (TimeZoneNotFoundException)
        {
            return TimeZoneInfo.FindSystemTimeZoneById("AUS Eastern Standard Time");
        }
    }

    /// <summary>
    /// Returns an empty string when there is no selected character or class.
    /// </summary>
    private static string ClassOf(Player player) => player.SelectedCharacter?.CharacterClass?.Name.ToString() ?? string.Empty;

    private async ValueTask StartAsync(Player a, Player b, ILogger logger)
    {
        var room = await a.GameContext.DuelRoomManager.GetFreeDuelRoomAsync(a, b).ConfigureAwait(false);
        if (room == null)
        {
            // No free duel room right now — the pair goes back to the front of the queue.
            lock (_gate)
            {
                // b goes in first and a then ahead of it, so the pair keeps its order at the head
                // of the queue. Their wait restarts now, so the allowed gap starts over from zero
                // wait. A fighter who left or queued again meanwhile is not added.
                if (_starting.Remove(b) && _queue.All(e => !ReferenceEquals(e.Player, b))) _queue.Insert(0, (b, DateTime.UtcNow));
                if (_starting.Remove(a) && _queue.All(e => !ReferenceEquals(e.Player, a))) _queue.Insert(0, (a, DateTime.UtcNow));
            }
            return;
        }
        // Once a room is found, a later Leave no longer affects this pair.
        lock (_gate)
        {
            _starting.Remove(a);
            _starting.Remove(b);
        }
        room.MaximumScore = RoundsToWin;
        // The room calls RecordAsync with winner and loser when the duel ends.
        room.Finished = RecordAsync;
        room.State = DuelState.DuelRequested;
        a.DuelRoom = room;
        b.DuelRoom = room;
        foreach (var fighter in new[] { a, b })
        {
            var opponent = ReferenceEquals(fighter, a) ? b : a;
            var vi = fighter.Culture.TwoLetterISOLanguageName == "vi";
            await fighter.ShowBlueMessageAsync(vi
                ? $"Đấu xếp hạng 1v1 với {opponent.Name}: ai hạ đối thủ {RoundsToWin} lần trước thì thắng."
                : $"Ranked 1v1 against {opponent.Name}: the first to defeat the other {RoundsToWin} times wins.").ConfigureAwait(false);
        }
        // Fighters short of the configured entrance fee get their money topped up to it.
        var fee = a.GameContext.Configuration.DuelConfiguration?.EntranceFee ?? 0;
        // With a fee of 10000 and 4000 in hand, 6000 is added. Without a duel configuration the
        // fee is 0 and nothing is added.
        foreach (var fighter in new[] { a, b }) if (fighter.Money < fee) fighter.TryAddMoney(fee - fighter.Money);
        // The duel starts as if the challenged player had accepted.
        await new DuelActions().HandleDuelResponseAsync(b, a, accepted: true).ConfigureAwait(false);
        logger.LogInformation("Arena: ranked 1v1 {A} against {B}.", a.Name, b.Name);
    }

    /// <summary>
    /// Used by RecordAsync too. Vietnamese is chosen only when the culture's two-letter code is vi,
    /// and English otherwise.
    /// </summary>
    internal static async ValueTask ShowAsync(Player player, string en, string vi)
        => await player.ShowBlueMessageAsync(player.Culture.TwoLetterISOLanguageName == "vi" ? vi : en).ConfigureAwait(false);
}
