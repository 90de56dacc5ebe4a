using System.Collections.Concurrent;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns.WorldBosses;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns.Arena;

/// <summary>
/// The arena's battle royale: a scheduled free-for-all. Signed-up players are spread over a
/// map, a safe zone closes in, and the last one standing wins.
/// </summary>
public sealed class ArenaRoyale
{
    /// <summary>
    /// How long the scoreboard stays up once the battle royale is won.
    /// </summary>
    public TimeSpan AfterMatch { get; set; } = TimeSpan.FromSeconds(10);

    /// <summary>
    /// The tuning.
    /// </summary>
    private volatile ArenaConfiguration _configuration;

    /// <summary>
    /// Replaces the whole tuning.
    /// </summary>
    public void UpdateConfiguration(ArenaConfiguration configuration)
        => _configuration = configuration ?? new ArenaConfiguration();

    /// <summary>
    /// Creates the battle royale.
    /// </summary>
    public ArenaRoyale(ArenaConfiguration configuration = null!)
        => _configuration = configuration ?? new ArenaConfiguration();

    /// <summary>
    /// Guards the sign-ups, the planned start, the notice flags, and the match with its fighters.
    /// Nothing is awaited while it is held.
    /// </summary>
    private readonly object _gate = new();

    /// <summary>
    /// The players who signed up, in order, for the next battle royale.
    /// </summary>
    private readonly List<Player> _signups = new();

    /// <summary>
    /// When the next battle royale is on, if any.
    /// </summary>
    private DateTime? _startUtc;

    /// <summary>
    /// Whether the upcoming notice has already gone out.
    /// </summary>
    private bool _noticeSent;

    /// <summary>
    /// Whether "you can sign up now" has gone out.
    /// </summary>
    private bool _signupNoticeSent;

    /// <summary>
    /// The current match; null when none is being fought.
    /// </summary>
    private Match? _match;

    /// <summary>
    /// Whether a tick is already running; ticks overlap otherwise.
    /// </summary>
    private int _ticking;

    /// <summary>
    /// Whether a battle royale is being fought.
    /// </summary>
    public bool Running
    {
        get { lock (_gate) { return _match is not null; } }
    }

    /// <summary>
    /// When the next battle royale starts, if one is planned.
    /// </summary>
    public DateTime? NextStartUtc
    {
        get { lock (_gate) { return _startUtc; } }
    }

    /// <summary>
    /// Whether the sign-up window is open.
    /// </summary>
    /// <param name="nowUtc">The current UTC time.</param>
    /// <returns>true while players can sign up.</returns>
    public bool SignupOpen(DateTime nowUtc)
    {
        lock (_gate)
            return SignupOpenLocked(nowUtc);
    }

    /// <summary>
    /// Whether a player is in the battle royale.
    /// </summary>
    public bool IsFighter(Player player)
    {
        lock (_gate)
            return _match?.Fighters.ContainsKey(player) ?? false;
    }

    /// <summary>
    /// Whether a player is fighting and still standing.
    /// </summary>
    public bool IsAlive(Player player)
    {
        lock (_gate)
            return _match is { Ended: false } match
                   && match.Fighters.TryGetValue(player, out Fighter? fighter)
                   && fighter.Alive;
    }

    /// <summary>
    /// Whether a player has signed up for the next battle royale.
    /// </summary>
    public bool IsSignedUp(Player player)
    {
        lock (_gate)
            return _signups.Contains(player);
    }

    /// <summary>
    /// Arranges the next battle royale for admins and tests.
    /// </summary>
    /// <param name="startIn">How long until it starts.</param>
    /// <param name="nowUtc">The current UTC time.</param>
    public void ForceStart(TimeSpan startIn, DateTime nowUtc)
    {
        lock (_gate)
        {
            // This is ignored while a match is fought or its scoreboard is up. Otherwise it
            // replaces the planned start and resets both notices, keeping the existing sign-ups.
            if (_match is not null)
                return;
            _startUtc = nowUtc + startIn;
            _noticeSent = false;
            _signupNoticeSent = false;
        }
    }

    /// <summary>
    /// Signs a player up for the next battle royale.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns>What happened, for the player's button.</returns>
    public (string English, string Vietnamese) Join(Player player)
    {
        DateTime now = DateTime.UtcNow;
        lock (_gate)
        {
            if (_match is not null)
                return ("A battle royale is being fought; sign up for the next one.",
                    "Đang có trận đấu sinh tồn; hãy đăng ký trận sau.");
            if (!SignupOpenLocked(now))
            {
                if (_startUtc is DateTime start)
                    return ($"The sign-up opens {_configuration.RoyaleSignupMinutes} minutes before the start " +
                            $"({SydneyText(start)} Sydney time).",
                        $"Đăng ký mở {_configuration.RoyaleSignupMinutes} phút trước giờ đấu " +
                        $"({SydneyText(start)} giờ Sydney).");
                return ("No battle royale is planned.", "Chưa có lịch đấu sinh tồn.");
            }
            // Someone already signed up passes the full check and just gets the count again; no
            // one is added twice.
            if (_signups.Count >= _configuration.RoyaleMaxPlayers && !_signups.Contains(player))
                return ("The battle royale is full.", "Trận đấu sinh tồn đã đủ người.");
            if (!_signups.Contains(player))
                _signups.Add(player);
            return ($"You're signed up for the battle royale ({_signups.Count} so far).",
                $"Bạn đã đăng ký đấu sinh tồn ({_signups.Count} người).");
        }
    }

    /// <summary>
    /// Cancels a player's sign-up.
    /// </summary>
    /// <returns>true when there was a sign-up to cancel.</returns>
    public bool Leave(Player player)
    {
        lock (_gate)
            return _signups.Remove(player);
    }

    /// <summary>
    /// Whether the battle royale blocks an attack between two players: once one of them is
    /// in it, both have to be fighters still standing in a match that isn't over.
    /// </summary>
    /// <param name="attacker">The one attacking.</param>
    /// <param name="defender">The one attacked.</param>
    /// <returns>true when the attack is blocked.</returns>
    public bool PreventsAttack(Player attacker, Player defender)
    {
        lock (_gate)
        {
            Match? match = _match;
            if (match is null)
                return false;
            Fighter? attackerFighter = match.Fighters.GetValueOrDefault(attacker);
            Fighter? defenderFighter = match.Fighters.GetValueOrDefault(defender);
            // Neither is a fighter => this has nothing to do with the battle royale.
            if (attackerFighter is null && defenderFighter is null)
                return false;
            // Blocked once the match has ended, or when either isn't a fighter still standing.
            return match.Ended || attackerFighter is not { Alive: true } || defenderFighter is not { Alive: true };
        }
    }

    /// <summary>
    /// Whether two players are both fighters in the current battle royale.
    /// </summary>
    public bool AreOpponents(Player attacker, Player defender)
    {
        lock (_gate)
            return _match is { } match
                   && match.Fighters.ContainsKey(attacker)
                   && match.Fighters.ContainsKey(defender);
    }

    /// <summary>
    /// A fighter has fallen.
    /// </summary>
    /// <param name="fallen">The player who went down.</param>
    /// <param name="killer">Who finished them off, if anyone; out-of-zone falls pass null.</param>
    public async ValueTask FellAsync(Player fallen, Player? killer)
    {
        int alive;
        List<Player> fighters;
        lock (_gate)
        {
            Match? match = _match;
            // A fall is ignored for someone not fighting, someone already down, or a match that is
            // already decided. So a fall reported twice, or after a disconnect, isn't counted
            // again.
            if (match is null || match.Ended || !match.Fighters.TryGetValue(fallen, out Fighter? state) || !state.Alive)
                return;
            // This doesn't end the match; the next tick sees that one or none is left standing.
            state.Alive = false;
            match.Fallen.Add(fallen);
            // A knock-out is credited only to a fighter other than the one who fell.
            if (killer is not null && !ReferenceEquals(killer, fallen) && match.Fighters.TryGetValue(killer, out Fighter? killerState))
                killerState.Kills++;
            // The count is taken under the lock so the notice matches this fall.
            alive = match.Fighters.Values.Count(x => x.Alive);
            fighters = match.Fighters.Keys.ToList();
        }
        // Every fighter is told, the fallen included, and this happens outside the lock.
        foreach (Player fighter in fighters)
        {
            (string English, string Vietnamese) line =
                killer is null || ReferenceEquals(killer, fallen)
                    ? ($"{fallen.Name} fell outside the safe zone. {alive} left.", $"{fallen.Name} gục ngoài vùng an toàn. Còn {alive} người.")
                    : ($"{killer.Name} knocked out {fallen.Name}. {alive} left.", $"{killer.Name} hạ {fallen.Name}. Còn {alive} người.");
            await TellAsync(fighter, line.English, line.Vietnamese).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Where a fallen fighter comes back: the arena's home gate.
    /// </summary>
    /// <returns>The gate, or null when the battle royale has nothing to do with the player.</returns>
    public ExitGate? RespawnGateOf(Player player)
        => IsFighter(player) ? _configuration.HomeGate(player.GameContext.Configuration) : null;

    /// <summary>
    /// What the arena window needs for one player.
    /// </summary>
    public object StateOf(Player player)
    {
        DateTime now = DateTime.UtcNow;
        lock (_gate)
        {
            Match? match = _match;
            Fighter? fighter = match is not null && match.Fighters.TryGetValue(player, out Fighter? self) ? self : null;
            ArenaRoyaleEngine.Zone? zone = match is null ? null : ZoneAt(match, now);
            // The place is 0 for someone not fighting, or before Places is filled, because IndexOf
            // gives -1.
            int place = fighter is null || match is null ? 0 : match.Places.IndexOf(fighter.Login) + 1;
            return new
            {
                Times = _configuration.RoyaleTimes,
                NextUtc = _startUtc?.ToString("o"),
                NextSydney = _startUtc is { } s ? SydneyText(s) : null,
                BeginsInSeconds = _startUtc is { } t ? (int)Math.Max(0, Math.Ceiling((t - now).TotalSeconds)) : 0,
                SignupOpen = SignupOpenLocked(now),
                SignedUp = _signups.Contains(player),
                Signups = _signups.Count,
                MinPlayers = _configuration.RoyaleMinPlayers,
                Running = match is not null,
                IsFighter = fighter is not null,
                Alive = fighter?.Alive ?? false,
                Kills = fighter?.Kills ?? 0,
                Alive2 = match?.Fighters.Values.Count(x => x.Alive) ?? 0,
                Total = match?.Fighters.Count ?? 0,
                EndsInSeconds = match is null ? 0 : (int)Math.Max(0, Math.Ceiling((match.EndsUtc - now).TotalSeconds)),
                ZoneX = zone is null ? 0 : (int)Math.Round(zone.X),
                ZoneY = zone is null ? 0 : (int)Math.Round(zone.Y),
                ZoneRadius = zone is null ? 0 : (int)Math.Round(zone.Radius),
                FinalX = match is null ? 0 : (int)Math.Round(match.FinalCentre.X),
                FinalY = match is null ? 0 : (int)Math.Round(match.FinalCentre.Y),
                Ended = match?.Ended ?? false,
                Place = place,
                Winner = match is { Ended: true, Places.Count: > 0 }
                    ? match.Fighters.Values.FirstOrDefault(x => x.Login == match.Places[0])?.Name
                    : null,
            };
        }
    }

    /// <summary>
    /// Advances the battle royale.
    /// </summary>
    public async ValueTask TickAsync(IGameContext gameContext, ArenaTeams teams, ArenaDuels duels, ILogger logger)
    {
        // Only one tick runs at a time. A tick that finds another still running returns at once
        // and does nothing, so a slow start or notice round skips ticks instead of overlapping
        // them. The flag is cleared in the finally, so an exception can't stop every later tick.
        if (Interlocked.Exchange(ref _ticking, 1) == 1)
            return;
        try
        {
            DateTime now = DateTime.UtcNow;
            (string English, string Vietnamese)? notice = null;
            List<Player>? starting = null;
            Match? finish = null;
            Match? close = null;
            Match? running = null;
            // Everything is decided under the lock and the awaited work happens after it is
            // released, because a lock can't be held across an await. The branches leave at most
            // one of notice, starting, running, finish and close set in any one tick.
            lock (_gate)
            {
                // Anyone without a character or no longer connected loses their place.
                _signups.RemoveAll(p => p.SelectedCharacter is null || !p.IsConnected);
                // A new start is planned only when nothing is planned or being fought. If the
                // times don't parse, nothing is planned.
                if (_startUtc is null && _match is null
                    && WorldBossSchedule.TryParseTimes(_configuration.RoyaleTimes, out List<TimeOnly> times)
                    && ArenaRoyaleEngine.NextStart(times, ArenaRanking.SydneyTime, now) is { } first)
                {
                    _startUtc = first;
                    _noticeSent = false;
                    _signupNoticeSent = false;
                }

                if (_match is { } match)
                {
                    // A fighter who has disconnected is counted out.
                    foreach (Player lost in match.Fighters.Where(e => e.Value.Alive && !e.Key.IsConnected)
                                                          .Select(e => e.Key).ToList())
                    {
                        match.Fighters[lost].Alive = false;
                        match.Fallen.Add(lost);
                    }
                    int alive = match.Fighters.Values.Count(x => x.Alive);
                    // Ended is set only once, so FinishAsync runs only once. The match stays in
                    // _match until ClosesUtc, which is AfterMatch later. During that time sign-ups
                    // are refused and no new start is planned. Because of the else-if, the tick
                    // that ends a match never also closes it.
                    if (!match.Ended && (alive <= 1 || now >= match.EndsUtc))
                    {
                        match.Ended = true;
                        match.ClosesUtc = now + AfterMatch;
                        // Places are built from the survivors, with their knock-outs and share of
                        // health, and from the fallen in the order they fell.
                        match.Places = ArenaRoyaleEngine.Places(
                            match.Fighters.Where(e => e.Value.Alive).Select(e => (e.Value.Login, e.Value.Kills, HealthShare(e.Key))),
                            match.Fallen.Select(p => match.Fighters[p].Login)).ToList();
                        finish = match;
                    }
                    else if (match.Ended && now >= match.ClosesUtc)
                    {
                        _match = null;
                        close = match;
                    }
                    else if (!match.Ended)
                    {
                        running = match;
                    }
                }
                else if (_startUtc is { } starts)
                {
                    DateTime signupOpens = starts - TimeSpan.FromMinutes(_configuration.RoyaleSignupMinutes);
                    // The start is checked first, so a tick arriving after the start time starts
                    // at once even if no notice went out. Sign-ups are taken and cleared here, so
                    // a called-off match leaves no one signed up for the next one.
                    if (now >= starts)
                    {
                        _startUtc = null;
                        starting = _signups.ToList();
                        _signups.Clear();
                    }
                    else if (now >= signupOpens && !_signupNoticeSent)
                    {
                        // The upcoming notice is marked sent as well. Otherwise, once this branch
                        // stops firing, the branch below would still match and send a stale
                        // upcoming notice after sign-up had opened.
                        _signupNoticeSent = true;
                        _noticeSent = true;
                        notice = ($"Battle royale sign-up is open: the match starts at {SydneyText(starts)} (Sydney). Open the Arena window (Alt+A) to sign up.",
                            $"Đăng ký đấu sinh tồn đã mở: trận bắt đầu lúc {SydneyText(starts)} (giờ Sydney). Mở cửa sổ Đấu trường (Alt+A) để đăng ký.");
                    }
                    else if (now >= signupOpens - NoticeBeforeSignup && !_noticeSent)
                    {
                        _noticeSent = true;
                        notice = ($"Battle royale at {SydneyText(starts)} (Sydney) on Lorencia: the sign-up opens {_configuration.RoyaleSignupMinutes} minutes before.",
                            $"Đấu sinh tồn lúc {SydneyText(starts)} (giờ Sydney) ở Lorencia: đăng ký mở trước {_configuration.RoyaleSignupMinutes} phút.");
                    }
                }
            }

            if (notice is not null)
            {
                // The notice goes to everyone in the game, not only those signed up.
                IReadOnlyList<Player> players = await gameContext.GetPlayersAsync().ConfigureAwait(false);
                foreach (Player player in players)
                    await TellAsync(player, notice.Value.Item1, notice.Value.Item2).ConfigureAwait(false);
            }
            if (starting is not null)
                await StartAsync(gameContext, starting, teams, duels, logger).ConfigureAwait(false);
            if (running is not null)
                await HurtOutsideAsync(running, now).ConfigureAwait(false);
            if (finish is not null)
                await FinishAsync(finish, logger).ConfigureAwait(false);
            if (close is not null)
                await CloseAsync(gameContext, close).ConfigureAwait(false);
        }
        finally
        {
            Interlocked.Exchange(ref _ticking, 0);
        }
    }

    /// <summary>
    /// How much of their life a player still has, from 0 to 1.
    /// </summary>
    private static double HealthShare(Player player)
    {
        ItemAwareAttributeSystem? attributes = player.Attributes;
        // The result is 0 when there are no attributes or maximum health is 0, which avoids
        // dividing by zero. For example, 300 of 1200 gives 0.25.
        return attributes is not null && attributes[Stats.MaximumHealth] > 0
            ? attributes[Stats.CurrentHealth] / attributes[Stats.MaximumHealth]
            : 0;
    }

    /// <summary>
    /// Sydney time, for the notices.
    /// </summary>
    private static string SydneyText(DateTime utc)
        => TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), ArenaRanking.SydneyTime)
            .ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>
    /// Tells one player a line from the battle royale, in their own language.
    /// </summary>
    private static ValueTask TellAsync(Player player, string en, string vi)
        => player.ShowBlueMessageAsync(player.Culture.TwoLetterISOLanguageName.Equals("vi", StringComparison.OrdinalIgnoreCase) ? vi : en);

    /// <summary>
    /// Fills a player's life, mana, shield and ability back up.
    /// </summary>
    private static void Refill(Player player)
    {
        ItemAwareAttributeSystem? attributes = player.Attributes;
        if (attributes is null)
            return;
        attributes[Stats.CurrentHealth] = attributes[Stats.MaximumHealth];
        attributes[Stats.CurrentMana] = attributes[Stats.MaximumMana];
        attributes[Stats.CurrentShield] = attributes[Stats.MaximumShield];
        attributes[Stats.CurrentAbility] = attributes[Stats.MaximumAbility];
    }

    /// <summary>
    /// Whether the sign-up window is open, assuming the caller holds the lock.
    /// </summary>
    private bool SignupOpenLocked(DateTime nowUtc)
        => _match is null && _startUtc is { } start
           && nowUtc >= start - TimeSpan.FromMinutes(_configuration.RoyaleSignupMinutes)
           && nowUtc < start;

    /// <summary>
    /// Where the safe zone is right now.
    /// </summary>
    private ArenaRoyaleEngine.Zone ZoneAt(Match match, DateTime nowUtc)
        => ArenaRoyaleEngine.ZoneAt(nowUtc - match.StartUtc, _configuration.RoyaleSettings(),
            (_configuration.RoyaleCentreX, _configuration.RoyaleCentreY), match.FinalCentre);

    /// <summary>
    /// Takes the signed-up players into the field and starts the match.
    /// </summary>
    private async ValueTask StartAsync(IGameContext gameContext, List<Player> signups, ArenaTeams teams, ArenaDuels duels, ILogger logger)
    {
        // Only connected, living players who are in the world, on no team and in no duel room take
        // part. Everyone who signed up is told if the match is called off.
        List<Player> ready = signups.Where(p => p.IsConnected && p.IsAlive
                                                && p.PlayerState.CurrentState == PlayerState.EnteredWorld
                                                && teams.SideOf(p) == 0
                                                && p.DuelRoom is null).ToList();
        // The match is called off when too few are ready, the map number has no definition, or the
        // map can't be got.
        GameMapDefinition? definition = ready.Count >= _configuration.RoyaleMinPlayers
            ? gameContext.Configuration.Maps.FirstOrDefault(m => m.Number == _configuration.RoyaleMapNumber)
            : null;
        GameMap? map = definition is null ? null : await gameContext.GetMapAsync((ushort)_configuration.RoyaleMapNumber, true).ConfigureAwait(false);
        if (map is null)
        {
            foreach (Player player in signups)
                await TellAsync(player,
                    $"The battle royale is called off: {ready.Count} of the {_configuration.RoyaleMinPlayers} players needed came.",
                    $"Trận đấu sinh tồn bị huỷ: chỉ có {ready.Count} trên {_configuration.RoyaleMinPlayers} người cần thiết.").ConfigureAwait(false);
            logger.LogInformation("Arena: battle royale called off ({Count} players).", ready.Count);
            return;
        }

        GameMapTerrain terrain = map.Terrain;
        (double X, double Y) centre = (_configuration.RoyaleCentreX, _configuration.RoyaleCentreY);
        (double X, double Y) final = centre;
        // The final centre lies within 60% of the gap between the start and final radii, measured
        // from the configured centre. For example, start 60 and final 10 give up to 30 tiles.
        // Max(1) keeps the range from collapsing when the radii are equal or the final radius is
        // larger.
        double winnable = Math.Max(1, _configuration.RoyaleStartRadius - _configuration.RoyaleFinalRadius) * 0.6;
        for (int attempt = 0; attempt < 2000; attempt++)
        {
            // 3600 steps of π/1800, a tenth of a degree each, go round the circle.
            double angle = Rand.NextInt(0, 3600) / 1800d * Math.PI;
            int distance = Rand.NextInt(0, (int)winnable + 1);
            int x = (int)Math.Round(centre.X + Math.Cos(angle) * distance);
            int y = (int)Math.Round(centre.Y + Math.Sin(angle) * distance);
            // The whole final circle plus two tiles must be free of the map's own safe zones. If
            // 2000 tries fail, the zone closes on the configured centre.
            if (ClearSurface(x, y, _configuration.RoyaleFinalRadius + 2))
            {
                final = (x, y);
                break;
            }
        }

        // The match times are read after the map has loaded, and the zone's shrinking is measured
        // from StartUtc.
        var match = new Match(DateTime.UtcNow, DateTime.UtcNow + TimeSpan.FromMinutes(_configuration.RoyaleMinutes), final);
        foreach (Player player in ready)
            match.Fighters[player] = new Fighter(player.Account?.LoginName ?? player.Name, player.Name);
        // The match is published before anyone is warped. Attacks, falls and the arena window
        // therefore already treat the fighters as in it while they arrive.
        lock (_gate)
            _match = match;

        // Spread the fighters over the starting zone, on walkable ground off the map's own
        // safe zones, and at least 12 tiles apart where that can be found.
        var taken = new List<(int X, int Y)>();
        foreach (Player player in ready)
        {
            teams.Leave(player);
            duels.Leave(player);
            (int X, int Y) spot = ((int)centre.X, (int)centre.Y);
            // A player for whom no clear tile is found lands on the configured centre. Candidate
            // tiles lie within 80% of the start radius.
            for (int attempt = 0; attempt < 3000; attempt++)
            {
                int x = Rand.NextInt(0, 256);
                int y = Rand.NextInt(0, 256);
                if (Math.Pow(x - centre.X, 2) + Math.Pow(y - centre.Y, 2) > Math.Pow(_configuration.RoyaleStartRadius * 0.8, 2))
                    continue;
                if (!ClearSurface(x, y, 0))
                    continue;
                spot = (x, y);
                // Fighters are kept apart by the sum of the X and Y gaps. For example, (100,100)
                // and (106,105) are 11 apart, which is too close. After try 2500 any clear tile is
                // accepted. A clear but crowded tile found earlier is kept if nothing better turns
                // up.
                if (taken.All(t => Math.Abs(t.X - x) + Math.Abs(t.Y - y) >= 12) || attempt > 2500)
                    break;
            }
            taken.Add(spot);
            await player.WarpToAsync(new ExitGate
            {
                Map = definition!,
                X1 = (byte)spot.X, Y1 = (byte)spot.Y, X2 = (byte)spot.X, Y2 = (byte)spot.Y,
                Direction = Direction.South,
            }).ConfigureAwait(false);
            // Each fighter starts at full life, mana, shield and ability.
            Refill(player);
            await TellAsync(player,
                $"Battle royale with {ready.Count} players: one life, the last one standing wins. The safe zone starts shrinking in {_configuration.RoyaleGraceMinutes} minutes; outside it you lose health.",
                $"Đấu sinh tồn {ready.Count} người: một mạng, người cuối cùng còn đứng sẽ thắng. Vùng an toàn bắt đầu thu nhỏ sau {_configuration.RoyaleGraceMinutes} phút; ở ngoài vùng sẽ mất máu.").ConfigureAwait(false);
        }
        logger.LogInformation("Arena: battle royale started with {Count} players ({Names}); the zone closes in at {X},{Y}.",
            ready.Count, string.Join(", ", ready.Select(p => p.Name)), final.X, final.Y);

        // Whether (x,y) is walkable ground on the map, with none of the map's own safe zone
        // within the given radius.
        bool ClearSurface(int x, int y, int radius)
        {
            // This checks a square of side 2×radius+1, not a circle. Tiles off the map are
            // skipped, but the tile itself must be on the map, walkable, and outside a safe zone.
            for (int dx = -radius; dx <= radius; dx++)
                for (int dy = -radius; dy <= radius; dy++)
                {
                    int ax = x + dx, ay = y + dy;
                    if (ax is >= 0 and < 256 && ay is >= 0 and < 256 && terrain.SafezoneMap[ax, ay])
                        return false;
                }
            return x is >= 0 and < 256 && y is >= 0 and < 256
                   && terrain.WalkMap[x, y]
                   && !terrain.SafezoneMap[x, y];
        }
    }

    /// <summary>
    /// Takes health off everyone outside the safe zone.
    /// </summary>
    private async ValueTask HurtOutsideAsync(Match match, DateTime nowUtc)
    {
        ArenaRoyaleEngine.Zone zone = ZoneAt(match, nowUtc);
        double share = ArenaRoyaleEngine.DamageShare(nowUtc - match.StartUtc, _configuration.RoyaleSettings());
        List<Player> fighters;
        lock (_gate)
            fighters = match.Fighters.Where(e => e.Value.Alive).Select(e => e.Key).ToList();
        foreach (Player fighter in fighters)
        {
            // A fighter who is down, off the royale map or without attributes takes no damage this
            // tick.
            if (!fighter.IsAlive || fighter.CurrentMap is not { } map || map.MapId != _configuration.RoyaleMapNumber
                || fighter.Attributes is not { } attributes)
                continue;
            byte x = fighter.Position.X, y = fighter.Position.Y;
            // Inside the closing zone and not hiding in one of the map's own safe zones.
            if (ArenaRoyaleEngine.Inside(zone, x, y) && !map.Terrain.SafezoneMap[x, y])
                continue;
            // A share of their own maximum health.
            uint tick = (uint)Math.Max(1, Math.Ceiling(attributes[Stats.MaximumHealth] * share));
            // The damage is a share of the fighter's own maximum health, rounded up and at least
            // 1; for example, 2000 maximum at a share of 0.02 loses 40 per tick. A fighter whom
            // this tick would finish is killed outright instead of poisoned.
            if (attributes[Stats.CurrentHealth] <= tick)
                await fighter.KillInstantlyAsync().ConfigureAwait(false);
            else
                await fighter.ApplyPoisonDamageAsync(fighter, tick).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Records the places rewards and shows the scoreboard.
    /// </summary>
    private async ValueTask FinishAsync(Match match, ILogger logger)
    {
        List<(Player Player, Fighter State)> fighters;
        lock (_gate)
            fighters = match.Fighters.Select(e => (e.Key, e.Value)).ToList();
        string day = ArenaRanking.SydneyDay(DateTime.UtcNow);
        // When Places is empty, FirstOrDefault yields a default tuple whose State is null, so the
        // name falls back to "-".
        string? winnerName = fighters.FirstOrDefault(f => match.Places.Count > 0 && f.State.Login == match.Places[0]).State?.Name ?? "-";
        foreach ((Player player, Fighter fighter) in fighters)
        {
            // A fighter missing from Places gets place 0.
            int place = match.Places.IndexOf(fighter.Login) + 1;
            int points = 0;
            if (ArenaShared.Current is { } shared)
            {
                try
                {
                    // Points are stored even for fighters who have disconnected. If saving throws,
                    // the error is logged and that player is told +0, while the others still get
                    // theirs.
                    points = shared.AddPoints(fighter.Login, ArenaRoyaleEngine.PointsOf(place, _configuration.RoyaleSettings()), _configuration.DailyPointsCap, day);
                }
                catch (Exception ex)
                {
                    player.Logger.LogError(ex, "Arena: the battle royale's points couldn't be saved to the shared database.");
                }
            }
            if (!player.IsConnected)
                continue;
            (string English, string Vietnamese) line = place == 1
                ? ($"You won the battle royale! {fighter.Kills} knock-outs, +{points} arena points.",
                    $"Bạn thắng trận đấu sinh tồn! Hạ {fighter.Kills} người, +{points} điểm Đấu trường.")
                : ($"The battle royale is over: {winnerName} won. You came {place} of {fighters.Count} ({fighter.Kills} knock-outs), +{points} arena points.",
                    $"Trận đấu sinh tồn kết thúc: {winnerName} thắng. Bạn hạng {place}/{fighters.Count} (hạ {fighter.Kills} người), +{points} điểm Đấu trường.");
            await TellAsync(player, line.English, line.Vietnamese).ConfigureAwait(false);
        }
        logger.LogInformation("Arena: battle royale ended; places {Places}.", string.Join(", ", match.Places));
    }

    /// <summary>
    /// Closes the battle royale and brings whoever survived home.
    /// </summary>
    private async ValueTask CloseAsync(IGameContext gameContext, Match match)
    {
        ExitGate? home = _configuration.HomeGate(gameContext.Configuration);
        // This runs after _match has been cleared. Only survivors who are still connected and on
        // the royale map are brought home and refilled; the fallen aren't warped here.
        foreach (Player player in match.Fighters.Keys.ToList())
        {
            if (player.IsConnected && player.IsAlive && home is not null
                && player.CurrentMap?.MapId == _configuration.RoyaleMapNumber)
            {
                await player.WarpToAsync(home).ConfigureAwait(false);
                Refill(player);
            }
        }
    }

    /// <summary>
    /// How long the upcoming notice comes before the sign-up window opens.
    /// </summary>
    public static readonly TimeSpan NoticeBeforeSignup = TimeSpan.FromMinutes(5);

    /// <summary>
    /// One player's part in the battle royale.
    /// </summary>
    private sealed class Fighter
    {
        /// <summary>
        /// Remembers a new fighter.
        /// </summary>
        /// <param name="login">Their account name, for the arena's reward table.</param>
        /// <param name="name">Their character's name, for the scoreboard.</param>
        public Fighter(string login, string name)
        {
            Login = login;
            Name = name;
            Alive = true;
        }

        /// <summary>
        /// Their account name.
        /// </summary>
        public string Login { get; }

        /// <summary>
        /// Their character's name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Whether they are still in the battle royale.
        /// </summary>
        public bool Alive { get; set; }

        /// <summary>
        /// How many they have knocked out.
        /// </summary>
        public int Kills { get; set; }
    }

    /// <summary>
    /// One battle royale.
    /// </summary>
    private sealed class Match
    {
        /// <summary>
        /// Remembers a new battle royale.
        /// </summary>
        public Match(DateTime startUtc, DateTime endsUtc, (double X, double Y) finalCentre)
        {
            StartUtc = startUtc;
            EndsUtc = endsUtc;
            FinalCentre = finalCentre;
        }

        /// <summary>
        /// Who is in it, keyed by their player, so a fighter who logs out can be recognised.
        /// </summary>
        public Dictionary<Player, Fighter> Fighters { get; } = new();

        /// <summary>
        /// Who fell, in order.
        /// </summary>
        public List<Player> Fallen { get; } = new();

        /// <summary>
        /// When it started.
        /// </summary>
        public DateTime StartUtc { get; }

        /// <summary>
        /// When it is due to end however many are left.
        /// </summary>
        public DateTime EndsUtc { get; }

        /// <summary>
        /// Where the safe zone ends up.
        /// </summary>
        public (double X, double Y) FinalCentre { get; }

        /// <summary>
        /// Whether it has been decided.
        /// </summary>
        public bool Ended { get; set; }

        /// <summary>
        /// When the scoreboard goes and they are brought home.
        /// </summary>
        public DateTime ClosesUtc { get; set; }

        /// <summary>
        /// Account names in order, winner first.
        /// </summary>
        public List<string> Places { get; set; } = new();
    }
}
