/*
 * Runs a queue-driven team battle: players or whole parties queue through Join, and each TickAsync
 * call prunes the queue and advances one in-memory Battle from forming through finishing to
 * closing. Players are matched by ArenaTeamEngine.FormTeams, and the engine's account keys are
 * mapped back to players. During the fight, PreventsAttack, AreOpponents, RespawnGateOf and
 * KilledAsync read the battle's side map, and KilledAsync adds to the scores. _queue and _battle
 * are shared state guarded by _gate. Every method copies what it needs under that lock and
 * releases it before awaiting messages, warps or point saves. Ending a battle and sending its
 * players home happen on separate ticks, at least AfterBattle apart.
 */
using System.Linq;
using System.Threading;
using Microsoft.Extensions.Logging;

using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.Arena;

/// <summary>Team deathmatch inside the arena map.</summary>
/// <remarks>
/// <para>
///     A queued solo player (or a whole party, queued together) waits for a
///     battle of <see cref="ArenaConfiguration.TeamSize"/>. Once somebody has
///     waited <see cref="SmallerBattleWait"/>, a smaller battle of at least
///     <see cref="ArenaConfiguration.TeamMinSize"/> may be formed. Two sides are
///     formed and warped to their gates; the side with the most kills in
///     <see cref="ArenaConfiguration.TeamMinutes"/> minutes (or the first to
///     <see cref="ArenaConfiguration.TeamKillsToWin"/> kills) wins, then
///     everyone is warped home.
/// </para>
/// <para>
///     Players in a team battle revive at their side's gate, cannot attack
///     their teammates, and team kills earn nothing.
/// </para>
/// <para>The battle is in <b>memory</b> — shutting the GS down ends it.</para>
/// </remarks>
public sealed class ArenaTeams
{
    /// <summary>How long a smaller-than-full battle may wait for players.</summary>
    public static readonly TimeSpan SmallerBattleWait = TimeSpan.FromSeconds(60);

    /// <summary>
    /// UpdateConfiguration replaces this reference wholesale, and volatile makes the new reference
    /// visible to other threads. GateOf copies it to a local so that one gate is built from a
    /// single configuration.
    /// </summary>
    private volatile ArenaConfiguration _configuration;

    /// <summary>Replaces the configuration in place.</summary>
    public void UpdateConfiguration(ArenaConfiguration configuration)
        => _configuration = configuration ?? new ArenaConfiguration();

    /// <summary>
    /// Guards _queue, _battle and the battle's dictionaries and scores. It is never held across an
    /// await.
    /// </summary>
    private readonly object _gate = new();
    /// <summary>
    /// Entries are kept in join order, and each entry is a group that is either placed together or
    /// left waiting together.
    /// </summary>
    private readonly List<Entry> _queue = new();

    /// <summary>
    /// Order is a rising ticket taken from _order and handed to the engine with the group.
    /// JoinedUtc decides when a smaller battle is allowed.
    /// </summary>
    private sealed record Entry(List<Player> Players, long Order, DateTime JoinedUtc);
    private sealed class Battle
    {
        public Battle(DateTime endsUtc) => EndsUtc = endsUtc;

        /// <summary>Player → 1 (red) / 2 (blue).</summary>
        public Dictionary<Player, int> Sides { get; } = new();

        /// <summary>Player → kills this battle.</summary>
        public Dictionary<Player, int> Kills { get; } = new();

        public DateTime EndsUtc { get; }
        /// <summary>
        /// ScoreA counts kills made by side 1 and ScoreB counts kills made by side 2.
        /// </summary>
        public int ScoreA { get; set; }
        public int ScoreB { get; set; }
        /// <summary>
        /// Set once by TickAsync. Afterwards KilledAsync ignores kills and PreventsAttack blocks
        /// fighters from attacking each other.
        /// </summary>
        public bool Ended { get; set; }

        /// <summary>1 red · -1 blue · 0 draw.</summary>
        public int Winner { get; set; }

        /// <summary>When a finished battle's players are warped home.</summary>
        public DateTime ClosesUtc { get; set; }
    }

    /// <summary>
    /// Incremented inside the lock in Join, so a later entry always gets a larger Order.
    /// </summary>
    private long _order;
    /// <summary>
    /// Stays set while an ended battle waits for ClosesUtc, so BattleRunning is still true during
    /// that pause. A new battle can form only after TickAsync clears it.
    /// </summary>
    private Battle? _battle;
    /// <summary>
    /// Holds 1 while a TickAsync call is in progress and 0 otherwise. It is flipped with
    /// Interlocked, not with the lock.
    /// </summary>
    private int _ticking;

    /// <summary>How long after a battle the teams return home.</summary>
    public TimeSpan AfterBattle { get; set; } = TimeSpan.FromSeconds(10);

    public ArenaTeams(ArenaConfiguration? configuration = null) => _configuration = configuration ?? new();

    /// <summary>
    ///     Whether the arena map is occupied. While it is, no new battle is formed.
    /// </summary>
    public Func<bool>? MapBusy { get; set; }

    /// <summary>Players tracked by the queue.</summary>
    public int Waiting
    {
        // Counts players, not entries: a queued party of three adds 3.
        get { lock (_gate) return _queue.Sum(e => e.Players.Count); }
    }

    /// <summary>Whether a battle is currently fought.</summary>
    public bool BattleRunning { get { lock (_gate) return _battle != null; } }

    /// <summary>Whether this player is queued (alone or in a party).</summary>
    public bool IsQueued(Player player) { lock (_gate) return _queue.Any(e => e.Players.Contains(player)); }

    /// <summary>The player's side (1 red, 2 blue), or 0 when not fighting.</summary>
    public int SideOf(Player player)
    {
        // Returns 0 when there is no battle and also for fighters whom TickAsync removed after
        // they disconnected.
        lock (_gate) { return _battle != null && _battle.Sides.TryGetValue(player, out var s) ? s : 0; }
    }

    // -------------------------------------------------------------------
    // Queue.
    // -------------------------------------------------------------------

    /// <summary>
    ///     Solo queue, or — for a party leader — the whole party. The party
    ///     waits together until a battle can be formed from the pool.
    /// </summary>
    public (string En, string Vi) Join(Player player)
    {
        if (SideOf(player) != 0)
            return ("You're in the team battle already.", "Bạn đang trong trận đấu đội rồi.");
        if (player.DuelRoom != null)
            return ("Finish your duel first.", "Hãy đấu xong trận tay đôi trước.");

        // The solo case is a group of one, and it is replaced by the party members when there is a
        // party.
        var group = new List<Player> { player };
        var party = player.Party;
        if (party is not null)
        {
            if (party.PartyMaster != player)
                return ("Only the party leader can queue the party.", "Chỉ trưởng nhóm mới đưa cả nhóm vào hàng chờ.");

            // Only members whose state is EnteredWorld are queued, so the duel and size checks
            // below apply to this filtered list.
            group = party.PartyList.OfType<Player>()
                .Where(p => p.PlayerState.CurrentState == PlayerState.EnteredWorld).ToList();
            if (group.Any(p => p.DuelRoom != null))
                return ("Everyone in the party must finish their duel first.",
                        "Mọi thành viên trong nhóm cần đấu xong trận tay đôi trước.");
            if (group.Count > _configuration.TeamSize)
                return ($"A party may have at most {_configuration.TeamSize} players.",
                        $"Một nhóm tối đa {_configuration.TeamSize} người.");
        }

        lock (_gate)
        {
            // Any member already queued elsewhere, solo or in another entry, is moved into this
            // entry. Entries left empty are dropped. Re-joining also renews Order and JoinedUtc.
            foreach (var e in _queue)
                e.Players.RemoveAll(group.Contains);
            _queue.RemoveAll(e => e.Players.Count == 0);
            _queue.Add(new Entry(group, ++_order, DateTime.UtcNow));
        }

        // A party that filtered down to one player gets the solo message.
        return group.Count == 1
            ? ($"Looking for a {_configuration.TeamSize}v{_configuration.TeamSize} team battle...",
               $"Đang tìm trận đấu đội {_configuration.TeamSize}v{_configuration.TeamSize}...")
            : ($"Your party of {group.Count} is looking for a team battle...",
               $"Nhóm {group.Count} người của bạn đang tìm trận đấu đội...");
    }

    /// <summary>Removes the player's queue entry (with the whole party, if queued together).</summary>
    public bool Leave(Player player)
    {
        // Removes the whole entry containing the player, so one member leaving takes the entire
        // party out of the queue.
        lock (_gate) return _queue.RemoveAll(e => e.Players.Contains(player)) > 0;
    }

    // -------------------------------------------------------------------
    // The battle.
    // -------------------------------------------------------------------

    /// <summary>
    ///     Whether an attack must be blocked: teammates, a fighter against an
    ///     outsider, or anyone after the battle ended.
    /// </summary>
    public bool PreventsAttack(Player attacker, Player defender)
    {
        lock (_gate)
        {
            var battle = _battle;
            if (battle == null)
                return false;
            var a = battle.Sides.GetValueOrDefault(attacker);
            var d = battle.Sides.GetValueOrDefault(defender);
            // Both outsiders (0,0) gives false, so normal rules apply. Fighter against outsider
            // (1,0) is blocked, and teammates (2,2) are blocked. Opponents (1,2) are blocked only
            // after Ended is set.
            return (a != 0 || d != 0) && (a == d || a == 0 || d == 0 || battle.Ended);
        }
    }

    /// <summary>Whether both players fight in the battle, on opposite sides.</summary>
    public bool AreOpponents(Player attacker, Player defender)
    {
        lock (_gate)
        {
            var battle = _battle;
            if (battle == null)
                return false;
            var a = battle.Sides.GetValueOrDefault(attacker);
            if (a == 0)
                return false;
            var d = battle.Sides.GetValueOrDefault(defender);
            // Ended is not checked here, so opponents still count as opponents while the finished
            // battle waits to close.
            return d != 0 && a != d;
        }
    }

    /// <summary>The gate a fighter revives at, or null when not fighting.</summary>
    public ExitGate? RespawnGateOf(Player player)
    {
        var side = SideOf(player);
        // GateOf returns null when the configured map does not exist, so a fighter can also get
        // null.
        return side != 0 ? GateOf(player.GameContext, side) : null;
    }

    /// <summary>Counts a kill between opponents and tells every fighter the score.</summary>
    public async ValueTask KilledAsync(Player killed, Player killer)
    {
        int side;
        int scoreA;
        int scoreB;
        List<Player> fighters;
        // Everything needed is copied under the lock, and the score messages are sent after it is
        // released because awaiting is not allowed inside a lock statement.
        lock (_gate)
        {
            var battle = _battle;
            if (battle == null || battle.Ended)
                return;
            side = battle.Sides.GetValueOrDefault(killer);
            if (side == 0)
                return;
            var killedSide = battle.Sides.GetValueOrDefault(killed);
            // Kills involving an outsider, and team kills, change neither the score nor Kills.
            if (killedSide == 0 || side == killedSide)
                return;

            // Any side other than 1 can only be 2 here, so it scores ScoreB. Reaching the kill
            // target is not checked here; the next tick checks it.
            if (side == 1)
                battle.ScoreA++;
            else
                battle.ScoreB++;
            battle.Kills[killer] = battle.Kills.GetValueOrDefault(killer) + 1;
            scoreA = battle.ScoreA;
            scoreB = battle.ScoreB;
            // The messages show the scores captured at this kill, even if other kills land while
            // they are being sent.
            fighters = battle.Sides.Keys.ToList();
        }

        foreach (var player in fighters)
        {
            await TellAsync(player,
                $"{killer.Name} ({TeamName(side, false)}) defeated {killed.Name}. Red {scoreA} : {scoreB} Blue",
                $"{killer.Name} ({TeamName(side, true)}) hạ {killed.Name}. Đỏ {scoreA} : {scoreB} Xanh").ConfigureAwait(false);
        }
    }

    /// <summary>A snapshot of the queue and the battle, as seen by this player.</summary>
    public object StateOf(Player player)
    {
        lock (_gate)
        {
            var battle = _battle;
            var side = battle != null && battle.Sides.TryGetValue(player, out var s) ? s : 0;
            // Lists and sums are built inside the lock, so the snapshot is consistent. Red and
            // Blue are null when no battle exists.
            return new
            {
                Queued = _queue.Any(e => e.Players.Contains(player)),
                Waiting = _queue.Sum(e => e.Players.Count),
                TeamSize = _configuration.TeamSize,
                TeamMinSize = _configuration.TeamMinSize,
                KillsToWin = _configuration.TeamKillsToWin,
                Minutes = _configuration.TeamMinutes,
                Running = battle != null,
                Side = side,
                ScoreA = battle?.ScoreA ?? 0,
                ScoreB = battle?.ScoreB ?? 0,
                SecondsLeft = battle != null
                    ? (int)Math.Max(0d, Math.Ceiling((battle.EndsUtc - DateTime.UtcNow).TotalSeconds))
                    : 0,
                Ended = battle?.Ended ?? false,
                Winner = battle?.Winner ?? 0,
                Red = battle?.Sides.Where(e => e.Value == 1)
                    .Select(e => new { Name = e.Key.Name, Kills = battle.Kills.GetValueOrDefault(e.Key) }).ToList(),
                Blue = battle?.Sides.Where(e => e.Value == 2)
                    .Select(e => new { Name = e.Key.Name, Kills = battle.Kills.GetValueOrDefault(e.Key) }).ToList(),
            };
        }
    }

    /// <summary>Cleans the queue, forms, scores, finishes and closes battles.</summary>
    public async ValueTask TickAsync(IGameContext gameContext, ArenaDuels duels, ILogger logger)
    {
        // A tick that overlaps one already running returns at once instead of waiting.
        if (Interlocked.Exchange(ref _ticking, 1) == 1)
            return;

        try
        {
            // A single timestamp is used for every deadline comparison in this tick.
            var now = DateTime.UtcNow;
            Battle? start = null;
            Battle? finish = null;
            Battle? close = null;
            lock (_gate)
            {
                // Players without a selected character or who have disconnected are dropped, so a
                // queued party shrinks rather than disappearing.
                _queue.ForEach(e => e.Players.RemoveAll(p => p.SelectedCharacter is null || !p.IsConnected));
                _queue.RemoveAll(e => e.Players.Count == 0);

                var battle = _battle;
                if (battle != null)
                {
                    // Disconnected fighters leave Sides, but their entries in Kills remain.
                    battle.Sides.Keys.Where(p => !p.IsConnected).ToList().ForEach(p => battle.Sides.Remove(p));
                    var redLeft = battle.Sides.ContainsValue(1);
                    var blueLeft = battle.Sides.ContainsValue(2);
                    // This check runs before the score check. If red is left alone, Winner is 1;
                    // if blue is left alone, it is -1; if both sides emptied, it is 0.
                    if (!battle.Ended && (!redLeft || !blueLeft))
                    {
                        battle.Ended = true;
                        battle.Winner = redLeft ? 1 : blueLeft ? -1 : 0;
                        battle.ClosesUtc = now + AfterBattle;
                        finish = battle;
                    }
                    else if (!battle.Ended
                             && ArenaTeamEngine.Outcome(battle.ScoreA, battle.ScoreB, _configuration.TeamKillsToWin, now >= battle.EndsUtc) is { } outcome)
                    {
                        battle.Ended = true;
                        battle.Winner = outcome.Item2;
                        battle.ClosesUtc = now + AfterBattle;
                        finish = battle;
                    }
                    else if (battle.Ended && now >= battle.ClosesUtc)
                    {
                        _battle = null;
                        close = battle;
                    }
                }
                else if (MapBusy?.Invoke() != true)
                {
                    // Entries with any member dead, dueling or not in world sit out this round but
                    // keep their place and their Order.
                    var ready = _queue
                        .Where(e => e.Players.All(p => p.PlayerState.CurrentState == PlayerState.EnteredWorld && p.IsAlive && p.DuelRoom == null))
                        .ToList();
                    var groups = ready
                        .Select(e => new ArenaTeamEngine.Group(e.Players.Select(p => p.Account?.LoginName ?? p.Name).ToList(), e.Order, 0))
                        .ToList();
                    // The oldest ready entry decides: once it has waited 60 seconds, FormTeams may
                    // build a team smaller than TeamSize.
                    var allowSmaller = ready.Count > 0 && now - ready.Min(e => e.JoinedUtc) >= SmallerBattleWait;
                    var match = ArenaTeamEngine.FormTeams(groups, _configuration.TeamSize, _configuration.TeamMinSize, allowSmaller);
                    if (match is not null)
                    {
                        // If two ready players share a key, First picks one of them.
                        var byKey = ready.SelectMany(e => e.Players)
                            .GroupBy(p => p.Account?.LoginName ?? p.Name)
                            .ToDictionary(g => g.Key, g => g.First());
                        var formed = new Battle(now + TimeSpan.FromMinutes(_configuration.TeamMinutes));
                        foreach (var key in match.TeamA)
                            formed.Sides[byKey[key]] = 1;
                        foreach (var key in match.TeamB)
                            formed.Sides[byKey[key]] = 2;
                        // Any entry that supplied a fighter is removed whole. Entries that were
                        // not selected stay queued.
                        _queue.RemoveAll(e => e.Players.Any(formed.Sides.ContainsKey));
                        _battle = formed;
                        start = formed;
                    }
                }
            }

            // At most one of start, finish and close is set per tick, and the awaited work runs
            // outside the lock.
            if (start != null)
                await StartAsync(gameContext, start, duels, logger).ConfigureAwait(false);
            if (finish != null)
                await FinishAsync(finish, logger).ConfigureAwait(false);
            if (close != null)
                await CloseAsync(gameContext, close).ConfigureAwait(false);
        }
        finally
        {
            Interlocked.Exchange(ref _ticking, 0);
        }
    }

    /// <summary>
    /// Any side other than 1 is named Blue.
    /// </summary>
    private static string TeamName(int side, bool vi) => side == 1 ? vi ? "Đỏ" : "Red" : vi ? "Xanh" : "Blue";

    /// <summary>
    /// Vietnamese is chosen when the player's culture has the two-letter name "vi"; every other
    /// culture gets English.
    /// </summary>
    private static ValueTask TellAsync(Player player, string en, string vi)
        => player.ShowBlueMessageAsync(player.Culture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en);

    /// <summary>
    /// Sets current health, mana, shield and ability to their maxima. Players without attributes
    /// are skipped.
    /// </summary>
    private static void Refill(Player player)
    {
        var attrs = player.Attributes;
        if (attrs == null)
            return;
        attrs[Stats.CurrentHealth] = attrs[Stats.MaximumHealth];
        attrs[Stats.CurrentMana] = attrs[Stats.MaximumMana];
        attrs[Stats.CurrentShield] = attrs[Stats.MaximumShield];
        attrs[Stats.CurrentAbility] = attrs[Stats.MaximumAbility];
    }

    /// <summary>
    /// Each call builds a new ExitGate from the configured rectangle. Side 1 uses the A corners
    /// facing NorthEast, and any other side uses the B corners facing SouthWest.
    /// </summary>
    private ExitGate? GateOf(IGameContext gameContext, int side)
    {
        var cfg = _configuration;
        var map = gameContext.Configuration.Maps.FirstOrDefault(m => m.Number == cfg.TeamMapNumber);
        if (map is null)
            return null;
        var (x1, y1, x2, y2) = side == 1
            ? (cfg.TeamAX1, cfg.TeamAY1, cfg.TeamAX2, cfg.TeamAY2)
            : (cfg.TeamBX1, cfg.TeamBY1, cfg.TeamBX2, cfg.TeamBY2);
        return new ExitGate
        {
            Map = map, X1 = x1, Y1 = y1, X2 = x2, Y2 = y2,
            Direction = side == 1 ? Direction.NorthEast : Direction.SouthWest,
        };
    }

    private async ValueTask StartAsync(IGameContext gameContext, Battle battle, ArenaDuels duels, ILogger logger)
    {
        // A configured value of 0 or less becomes a 1-second respawn delay.
        var respawn = TimeSpan.FromSeconds(Math.Max(1, _configuration.TeamRespawnSeconds));
        List<(Player Player, int Side)> fighters;
        lock (_gate)
            fighters = battle.Sides.Select(e => (e.Key, e.Value)).ToList();
        // Integer division: six fighters give 3v3, and five would announce 2v2.
        var size = fighters.Count / 2;
        foreach (var (player, side) in fighters)
        {
            // duels.Leave is called for each fighter before the respawn delay, the warp and the
            // refill.
            duels.Leave(player);
            // This delay stays in force until CloseAsync clears it.
            player.RespawnDelay = respawn;
            var gate = GateOf(gameContext, side);
            // With no gate, the player is not warped but is still refilled and told about the
            // battle.
            if (gate is not null)
                await player.WarpToAsync(gate).ConfigureAwait(false);
            Refill(player);

            // Lists teammates other than the player, and a player with no teammates gets no "with"
            // clause.
            var mates = string.Join(", ", fighters.Where(f => f.Side == side && !ReferenceEquals(f.Player, player)).Select(f => f.Player.Name));
            await TellAsync(player,
                $"Team battle {size}v{size} on the {TeamName(side, false)} team" +
                (mates.Length > 0 ? $" with {mates}" : string.Empty) +
                $": the most kills in {_configuration.TeamMinutes} minutes, or " +
                $"{_configuration.TeamKillsToWin} kills first, wins.",
                $"Trận đấu đội {size}v{size}, bạn ở đội {TeamName(side, true)}" +
                (mates.Length > 0 ? $" cùng {mates}" : string.Empty) +
                $": đội hạ nhiều hơn trong {_configuration.TeamMinutes} phút, " +
                $"hoặc đủ {_configuration.TeamKillsToWin} mạng trước, sẽ thắng.").ConfigureAwait(false);
        }

        logger.LogInformation("Arena: team battle {Size}v{Size} started ({Players}).", size, size,
            string.Join(", ", fighters.Select(f => $"{f.Player.Name}:{f.Side}")));
    }

    private async ValueTask FinishAsync(Battle battle, ILogger logger)
    {
        List<(Player Player, int Side)> fighters;
        lock (_gate)
            fighters = battle.Sides.Select(e => (e.Key, e.Value)).ToList();

        // The day is computed once and applies to all fighters, together with DailyPointsCap.
        var day = ArenaRanking.SydneyDay(DateTime.UtcNow);
        foreach (var (player, side) in fighters)
        {
            // Side 1 wins on Winner 1 and side 2 wins on Winner -1. In a draw (0), nobody counts
            // as won.
            var won = battle.Winner == (side == 1 ? 1 : -1);
            // Stays 0 when there is no shared store, the player has no account name, or the save
            // throws. The message then shows +0.
            var points = 0;

            var shared = RENVOLOR.Persistence.ArenaShared.Current;
            var account = player.Account?.LoginName;
            if (shared is not null && !string.IsNullOrEmpty(account))
            {
                try
                {
                    // The number shown to the player is the value returned by AddPoints.
                    points = shared.AddPoints(account, won ? _configuration.TeamPointsPerWin : _configuration.TeamPointsPerLoss,
                        _configuration.DailyPointsCap, day);
                }
                catch (Exception e)
                {
                    // A failed save is logged for that player only, and the loop carries on with
                    // the others.
                    player.Logger.LogError(e, "Arena: the team battle's points couldn't be saved to the shared database.");
                }
            }

            var score = $"{battle.ScoreA} : {battle.ScoreB}";
            var (en, vi) = battle.Winner == 0
                ? ($"The team battle ended in a draw ({score}). +{points} arena points.",
                   $"Trận đấu đội hoà ({score}). +{points} điểm Đấu trường.")
                : won
                    ? ($"Your team won the battle ({score})! +{points} arena points.",
                       $"Đội bạn thắng ({score})! +{points} điểm Đấu trường.")
                    : ($"Your team lost the battle ({score}). +{points} arena points.",
                       $"Đội bạn thua ({score}). +{points} điểm Đấu trường.");
            await TellAsync(player, en, vi).ConfigureAwait(false);
        }

        logger.LogInformation("Arena: team battle ended {A}:{B} (winner {Winner}).",
            battle.ScoreA, battle.ScoreB, battle.Winner);
    }

    private async ValueTask CloseAsync(IGameContext gameContext, Battle battle)
    {
        // HomeGate may give null, and then nobody is warped.
        var home = _configuration.HomeGate(gameContext.Configuration);
        // The battle has already left _battle, so its side map is read here without the lock.
        foreach (var player in battle.Sides.Keys.ToList())
        {
            // The respawn delay is cleared for every remaining fighter, including those who are
            // not warped.
            player.RespawnDelay = null;
            // Dead or disconnected fighters are left where they are, and only warped players are
            // refilled.
            if (player.IsConnected && player.IsAlive && home is not null)
            {
                await player.WarpToAsync(home).ConfigureAwait(false);
                Refill(player);
            }
        }
    }
}
