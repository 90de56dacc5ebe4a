/*
 * Runs the guild war on a schedule read from the configured days and times in Sydney time.
 * TickAsync is the driver. It works out the next start, sends the sign-up notices, and at the
 * start time hands the sign-ups to PlanAsync, which pairs guilds into queued matches. Queued
 * matches start one at a time on the team map. Each tick of a running match steps its flags. The
 * match ends on time or when a side has nobody left, after which the results are recorded and,
 * after AfterMatch, the fighters are sent home. Join, Leave and the combat hooks share the same
 * state under _gate, and every await runs outside that lock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns.WorldBosses;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.GameLogic.PlugIns.Arena;

/// <summary>
/// Guild war: guild members sign up in the Arena window (Alt+A); at the war time the guilds with
/// enough members are paired and fight on the Valley of Loren. A kill is a point, and held flags give points.
/// </summary>
public sealed class ArenaGuildWar
{
	/// <summary>
	/// Volatile so a swap by UpdateConfiguration is seen by every thread without taking _gate;
	/// several methods copy it into a local cfg so one pass reads one configuration.
	/// </summary>
	private volatile ArenaConfiguration _configuration;

	/// <summary>
	/// Guards every field below; no await happens while it is held, so messages and warps are
	/// always sent after the lock is released.
	/// </summary>
	private readonly object _gate = new();
	private readonly ArenaStore _store;
	/// <summary>
	/// Sign-ups keyed by guild id. Join removes the player from every list first, so a player sits
	/// in at most one guild's list.
	/// </summary>
	private readonly Dictionary<Guid, Signup> _signups = new();
	/// <summary>
	/// Paired matches waiting for the Valley. TickAsync takes only the front entry, at most one per
	/// tick, and only when no match is set and the team battle isn't running.
	/// </summary>
	private readonly List<PendingMatch> _pending = new();
	/// <summary>
	/// Next war time. It is null until TickAsync computes it, and cleared when the war starts; a
	/// new time is computed only once no match or queued match remains.
	/// </summary>
	private DateTime? _startUtc;
	/// <summary>
	/// These flags make each announcement go out once per scheduled start; TickAsync resets both
	/// whenever it schedules a new time.
	/// </summary>
	private bool _noticeSent;
	private bool _closedNoticeSent;
	/// <summary>
	/// Keeps sign-up open right up to the start instead of closing it minutes before; set only by
	/// ForceStart.
	/// </summary>
	private bool _forced;
	/// <summary>
	/// 1 while a tick runs; set and cleared with Interlocked so overlapping calls return at once.
	/// </summary>
	private int _ticking;
	/// <summary>
	/// The single current match, running or ended but not yet closed; null between matches.
	/// </summary>
	private Match? _match;

	public ArenaGuildWar(ArenaConfiguration configuration, ArenaStore store)
	{
		_configuration = configuration ?? new ArenaConfiguration();
		_store         = store;
	}

	/// <summary>Time between the end of a match and the fighters' return home.</summary>
	public TimeSpan AfterMatch { get; set; } = TimeSpan.FromSeconds(10);

	/// <summary>Reads the guild of a login name; null when the account has no guild.</summary>
	public Func<string, (Guid Id, string Name)?> GuildOf { get; set; } = login => ArenaShared.Current?.GuildOf(login);

	/// <summary>
	/// Takes effect on the next read. A running match keeps the end time and flag cells it got at
	/// start, but radius, capture seconds and point interval are read again each tick.
	/// </summary>
	public void UpdateConfiguration(ArenaConfiguration configuration)
	{
		_configuration = configuration ?? new ArenaConfiguration();
	}

	/// <summary>The next war time.</summary>
	public DateTime? NextStartUtc
	{
		get
		{
			lock (_gate) return _startUtc;
		}
	}

	/// <summary>A planned or running war – blocks the other Arena events from starting a match on the Valley.</summary>
	public bool Busy
	{
		get
		{
			// An ended match still counts until CloseAsync clears it after AfterMatch.
			lock (_gate) return _match is not null || _pending.Count > 0;
		}
	}

	public bool Running
	{
		get
		{
			lock (_gate) return _match is not null;
		}
	}

	/// <returns>1 or 2 when the player fights in the running war; otherwise 0.</returns>
	public int SideOf(Player player)
	{
		lock (_gate)
		{
			// Fighters who disconnected are removed from Sides by TickAsync, so they also get 0.
			return _match is not null && _match.Sides.TryGetValue(player, out var side) ? side : 0;
		}
	}

	/// <summary>Test support: open a war within a few seconds instead of waiting for the scheduled time.</summary>
	public void ForceStart(TimeSpan startIn, DateTime nowUtc)
	{
		lock (_gate)
		{
			// Ignored while a match runs or is queued; otherwise it replaces any scheduled time.
			if (_match is not null || _pending.Count > 0)
			{
				return;
			}

			_startUtc           = nowUtc + startIn;
			// Both notices count as sent, so a forced start makes no announcement.
			_noticeSent         = true;
			_closedNoticeSent   = true;
			_forced             = true;
		}
	}

	#region Player actions (Arena window)

	/// <summary>Signs the player up for their guild in the coming war.</summary>
	public (string En, string Vi) Join(Player player)
	{
		// The open check and the sign-up are two separate lock sections, because GuildOf is an
		// outside delegate and runs without _gate held.
		var now = DateTime.UtcNow;
		lock (_gate)
		{
			if (!SignupOpenLocked(now))
			{
				return (
					"The guild war sign-up is closed now.",
					"Đăng ký bang chiến đang đóng.");
			}
		}

		(Guid Id, string Name)? guild;
		try
		{
			// A missing or empty login name counts as having no guild.
			guild = player.Account?.LoginName is { Length: > 0 } login ? GuildOf(login) : null;
		}
		catch (Exception ex)
		{
			player.Logger.LogError(ex, "Arena: the guild of {Player} couldn't be read.", player.Name);
			return (
				"Your guild couldn't be read right now; try again later.",
				"Chưa đọc được bang của bạn; hãy thử lại sau.");
		}

		if (guild is not { } found)
		{
			return (
				"Only members of a guild (on Season 6.3) can fight in the guild war.",
				"Chỉ thành viên bang hội (ở Season 6.3) mới tham gia bang chiến được.");
		}

		var (guildId, guildName) = found;

		lock (_gate)
		{
			// one fight for one guild at a time
			foreach (var signup in _signups.Values)
			{
				signup.Players.Remove(player);
			}

			// The first sign-up for a guild creates its entry under the name read now.
			if (!_signups.TryGetValue(guildId, out var signupOfGuild))
			{
				signupOfGuild             = new Signup(guildName);
				_signups[guildId] = signupOfGuild;
			}

			signupOfGuild.Players.Add(player);
			return (
				$"You fight for {guildName} in the guild war ({signupOfGuild.Players.Count} signed up; {_configuration.GuildWarMinMembers} needed).",
				$"Bạn chiến đấu cho {guildName} trong bang chiến ({signupOfGuild.Players.Count} người đã đăng ký; cần {_configuration.GuildWarMinMembers}).");
		}
	}

	public bool Leave(Player player)
	{
		lock (_gate)
		{
			// Any stops at the first list that removed the player, which is enough since each
			// player is in at most one. An emptied entry stays in the dictionary.
			return _signups.Values.Any(s => s.Players.Remove(player));
		}
	}

	/// <summary>True when the attack is blocked: fighters of one guild, a war fighter and an outsider, or a match that is over.</summary>
	public bool PreventsAttack(Player attacker, Player defender)
	{
		lock (_gate)
		{
			var sideA = _match?.Sides.GetValueOrDefault(attacker) ?? 0;
			var sideB = _match?.Sides.GetValueOrDefault(defender) ?? 0;
			// Examples: sides 1 and 2 in a running match are allowed; 1 and 1 or 1 and 0 are
			// blocked; 0 and 0 returns false and leaves the decision to the usual rules; any pair
			// with a fighter is blocked once Ended is set.
			return (_match is not null)
				&& (sideA > 0 || sideB > 0)
				&& (sideA == sideB      // guildmembers don't fight each other
					|| sideA == 0 || sideB == 0   // outsider – no fight of our own
					|| _match.Ended);             // the match is over; respawn grace before the exit
		}
	}

	/// <summary>Opponent guilds in a running match.</summary>
	public bool AreOpponents(Player attacker, Player defender)
	{
		lock (_gate)
		{
			var sideA = _match?.Sides.GetValueOrDefault(attacker) ?? 0;
			var sideB = _match?.Sides.GetValueOrDefault(defender) ?? 0;
			// Ended isn't checked here, so two opponents stay opponents during the grace time
			// after the match.
			return _match is not null && sideA > 0 && sideB > 0 && sideA != sideB;
		}
	}

	// a war fighter respawns at the home gate of their side
	public ExitGate? RespawnGateOf(Player player)
	{
		var side = SideOf(player);
		// Null for non-fighters, and also when the team map isn't in the game configuration.
		return side > 0 ? GateOf(player.GameContext, side) : null;
	}

	/// <summary>Point for the guild of the killer.</summary>
	public async ValueTask KilledAsync(Player killed, Player killer)
	{
		Match? match;
		lock (_gate)
		{
			// No points between matches or after the match has ended.
			if (_match is null || _match.Ended)
			{
				return;
			}

			var killerSide = _match.Sides.GetValueOrDefault(killer);
			var killedSide = _match.Sides.GetValueOrDefault(killed);
			// Kills on or by outsiders, or among one guild, score nothing.
			if (killerSide == 0 || killedSide == 0 || killerSide == killedSide)
			{
				return;
			}

			// The match is kept in a local so the score message can be sent after the lock is
			// released.
			match = _match;
			if (killerSide == 1)
			{
				_match.ScoreA++;
			}
			else
			{
				_match.ScoreB++;
			}

			// A per-killer tally kept beside the guild score.
			_match.Kills[killer] = _match.Kills.GetValueOrDefault(killer) + 1;
		}

		await TellFightersAsync(
			match,
			$"{killer.Name} defeated {killed.Name}. {Score(match)}",
			$"{killer.Name} hạ {killed.Name}. {Score(match)}").ConfigureAwait(false);
	}

	#endregion

	/// <summary>
	/// Builds the Arena window state as an anonymous object. Champion reads the store before _gate
	/// is taken; everything else is read inside one lock so the values agree.
	/// </summary>
	public object StateOf(Player player)
	{
		var now      = DateTime.UtcNow;
		var champion = Champion(now);
		lock (_gate)
		{
			var    match = _match;
			var    side  = match is not null && match.Sides.TryGetValue(player, out var mySide) ? mySide : 0;
			// A player with no sign-up gets the default pair, whose Value is null; MyGuild tests
			// for that.
			var    myGuild  = _signups.FirstOrDefault(e => e.Value.Players.Contains(player));
			string days     = _configuration.GuildWarDays;
			string times    = _configuration.GuildWarTimes;
			// Seconds are rounded up and clamped at 0, so 12.3 s left shows 13 and a past time
			// shows 0.
			return new {
				Days = days,
				Times = times,

				Scheduled      = _startUtc is { } start ? SydneyText(start, true) : null,
				StartInSeconds = _startUtc is { } s ? (int)Math.Max(0, Math.Ceiling((s - now).TotalSeconds)) : 0,

				SignupOpen = SignupOpenLocked(now),
				MyGuild    = myGuild.Value is not null,
				MyGuildName = myGuild.Value?.Name,
				MinMembersNeeded = _configuration.GuildWarMinMembers,
				Signups = _signups.Values
					.Where(g => g.Players.Count > 0)
					.OrderByDescending(g => g.Players.Count)
					.Select(g => new { Name = g.Name, Players = g.Players.Count })
					.ToList(),

				Running = match is not null,
				Planned = _pending.Count,

				MySide          = side,
				GuildA          = match?.GuildA,
				GuildB          = match?.GuildB,
				ScoreA          = match?.ScoreA ?? 0,
				ScoreB          = match?.ScoreB ?? 0,
				EndsInSeconds   = match is null ? 0 : (int)Math.Max(0, Math.Ceiling((match.EndsUtc - now).TotalSeconds)),
				// flag keeping: who owns each flag and the capture progress
				Flags           = match?.Flags.Select(f => new { X = f.X, Y = f.Y, Owner = f.Owner, Taking = f.Taking, Seconds = f.Seconds }).ToList(),
				CaptureSeconds  = _configuration.GuildWarCaptureSeconds,
				Ended           = match?.Ended ?? false,
				Winner          = match?.Winner ?? 0,

				Champion = champion,
			};
		}
	}

	/// <summary>The guild with the most wins this week; null when nobody won this week.</summary>
	public string? Champion(DateTime nowUtc)
	{
		// Ranks by most wins this week, then fewest losses, then ordinal name. Records are reset
		// to a new week only when a guild fights (FinishAsync), so the Week filter drops stale
		// counts.
		var week = ArenaRanking.WeekKey(nowUtc);
		return _store.Read(d => d.Guilds.Values
			.Where(g => g.Week == week && g.WeekWins > 0)
			.OrderByDescending(g => g.WeekWins)
			.ThenBy(g => g.WeekLosses)
			.ThenBy(g => g.Name, StringComparer.Ordinal)
			.FirstOrDefault()?.Name);
	}

	/// <summary>
	/// One tick in order: pay last week's champion, prune sign-ups, then decide under _gate which
	/// single stage applies. That stage is scheduling notices, starting the war, starting a queued
	/// match, stepping flags, finishing, or closing. The chosen work runs after the lock.
	/// </summary>
	public async ValueTask TickAsync(IGameContext gameContext, ArenaTeams teams, ArenaRoyale royale, ArenaDuels duels, ILogger logger)
	{
		// One tick at the time: the tick task and the manual start can race otherwise and match the war
		// out twice.
		if (Interlocked.Exchange(ref _ticking, 1) == 1)
		{
			return;
		}

		try
		{
			var now = DateTime.UtcNow;

			// The guild to receive last week's war bonus for the war event.
			PayChampion(now, logger);
			(string En, string Vi)? notice = default;
			// Only one of these outputs is set per tick, apart from notices, which come only from
			// the scheduled branch.
			Dictionary<Guid, Signup>? starting = null;
			Match? finish = null, close = null, running = null;
			PendingMatch? next = null;
			lock (_gate)
			{
				foreach (var signup in _signups.Values)
				{
					// Sign-ups of players who went offline or have no selected character are
					// dropped every tick.
					signup.Players.RemoveAll(p => p.SelectedCharacter is null || !p.IsConnected);
				}

				// A new time is scheduled only when fully idle. If either configured string fails
				// to parse, or NextStart finds no time, _startUtc stays null and no war is
				// planned.
				if (_startUtc is null && _match is null && _pending.Count == 0
					&& ArenaGuildWarEngine.TryParseDays(_configuration.GuildWarDays, out var days)
					&& WorldBossSchedule.TryParseTimes(_configuration.GuildWarTimes, out var times))
				{
					_startUtc = ArenaGuildWarEngine.NextStart(days, times, ArenaRanking.SydneyTime, now);
					if (_startUtc is not null)
					{
						_noticeSent       = false;
						_closedNoticeSent = false;
						_forced           = false;
					}
				}

				var match = _match;
				if (match is not null)
				{
					// Disconnected fighters leave the match here, which can empty a side.
					match.Sides.Keys.Where(p => !p.IsConnected).ToList().ForEach(p => match.Sides.Remove(p));
					var    sideAOnline   = match.Sides.ContainsValue(1);
					var    sideBOnline   = match.Sides.ContainsValue(2);
					// The match ends at EndsUtc or as soon as either side has nobody connected.
					if (!match.Ended && (now >= match.EndsUtc || !sideAOnline || !sideBOnline))
					{
						match.Ended    = true;
						// Winner uses 1 for guild A, -1 for guild B and 0 for a draw. Examples:
						// only A online gives 1; only B online gives -1; nobody online gives 0;
						// with both online the engine compares the scores.
						match.Winner   = (!sideAOnline || !sideBOnline) ? (sideAOnline ? 1 : sideBOnline ? -1 : 0) : ArenaGuildWarEngine.Winner(match.ScoreA, match.ScoreB);
						// Fighters stay on the map until ClosesUtc; PreventsAttack blocks fighting
						// in the meantime.
						match.ClosesUtc = now + AfterMatch;
						finish         = match;
					}
					else if (match.Ended && now >= match.ClosesUtc)
					{
						_match = null;
						close  = match;
					}
					else if (!match.Ended)
					{
						running = match;
					}
				}
				else if (_pending.Count > 0)
				{
					// Another Arena match instance has the Valley in use – the war waits its turn.
					if (!teams.BattleRunning)
					{
						// Queued matches wait while the team battle runs, since it also uses the
						// Valley.
						next = _pending[0];
						_pending.RemoveAt(0);
					}
				}
				else if (_startUtc is { } start)
				{
					// Example: a start at 20:00 with 5 close minutes gives closeAt 19:55, and the
					// first notice goes out from 19:45.
					var closeAt = start - TimeSpan.FromMinutes(_configuration.GuildWarSignupCloseMinutes);
					if (now >= start)
					{
						_startUtc = null;
						// The sign-ups are copied and cleared; with _startUtc now null, Join also
						// reports sign-up as closed.
						starting = _signups.ToDictionary(e => e.Key, e => e.Value);
						_signups.Clear();
					}
					else if (now >= closeAt && !_closedNoticeSent)
					{
						_closedNoticeSent = true;
						// Also marks the first notice as sent, so a tick arriving late doesn't
						// send both.
						_noticeSent       = true;
						// Counts sign-ups only; PlanAsync later checks who is actually available.
						var enough = _signups.Values.Count(s => s.Players.Count >= _configuration.GuildWarMinMembers);
						notice = (
							$"Guild war sign-up closed: {enough} guilds have enough members. The war starts at {SydneyText(start)} (Sydney); stay in the Arena.",
							$"Đã đóng đăng ký bang chiến: {enough} bang đủ người. Bang chiến bắt đầu lúc {SydneyText(start)} (giờ Sydney); hãy ở lại Đấu trường.");
					}
					else if (now >= closeAt - TimeSpan.FromMinutes(10) && !_noticeSent)
					{
						_noticeSent = true;
						notice      = (
							$"Guild war at {SydneyText(start)} (Sydney) on the Valley of Loren: sign up for your guild in the Arena window (Alt+A) before {SydneyText(closeAt)}.",
							$"Bang chiến lúc {SydneyText(start)} (giờ Sydney) ở Thung lũng Loren: đăng ký cho bang của bạn trong cửa sổ Đấu trường (Alt+A) trước {SydneyText(closeAt)}.");
					}
				}
			}

			if (notice is { } message)
			{
				// Notices go to every player in the game, not only those signed up.
				foreach (var player in await gameContext.GetPlayersAsync().ConfigureAwait(false))
				{
					await TellAsync(player, message.En, message.Vi).ConfigureAwait(false);
				}
			}

			if (starting is not null)
			{
				// Planning only queues matches; the first of them starts on a later tick.
				await PlanAsync(starting, teams, royale, logger).ConfigureAwait(false);
			}

			if (next is not null)
			{
				await StartAsync(gameContext, next, teams, royale, duels, logger).ConfigureAwait(false);
			}

			if (running is not null)
			{
				await KeepFlagsAsync(running, now).ConfigureAwait(false);
			}

			if (finish is not null)
			{
				await FinishAsync(finish, now, logger).ConfigureAwait(false);
			}

			if (close is not null)
			{
				await CloseAsync(gameContext, close).ConfigureAwait(false);
			}
		}
		finally
		{
			// Released in finally so an exception in any step doesn't stop future ticks.
			Interlocked.Exchange(ref _ticking, 0);
		}
	}

	// the xp bonus goes to the guild that won the most wins last week, paid once per week
	internal void PayChampion(DateTime nowUtc, ILogger logger)
	{
		// Called every tick. The store's paid week makes the payout happen at most once for each
		// week key.
		var lastWeek = ArenaRanking.WeekKey(nowUtc.AddDays(-7));
		var thisWeek = ArenaRanking.WeekKey(nowUtc);
		var champion = _store.Mutate(d =>
		{
			if (d.ChampionPaidWeek == lastWeek || d.ChampionPaidWeek == thisWeek)
			{
				return (false, null);
			}

			// Marked as paid before a champion is picked, so a week without a winner is also
			// marked and not searched again.
			d.ChampionPaidWeek = lastWeek;

			var best = d.Guilds.Values
				.Where(g => g.Week == lastWeek && g.WeekWins > 0)
				.OrderByDescending(g => g.WeekWins)
				.ThenBy(g => g.WeekLosses)
				.ThenBy(g => g.Name, StringComparer.Ordinal)
				.FirstOrDefault();

			return (true, best);
		});

		// Records without a guild id, or a champion xp of 0, get nothing.
		if (champion is not null && champion.GuildId != Guid.Empty && _configuration.GuildWarXpChampion > 0)
		{
			var shared = ArenaShared.Current;
			if (shared is not null)
			{
				try
				{
					// The owed-xp key carries the week it was earned.
					shared.OweGuildXp("guildwar-champion:" + lastWeek, champion.GuildId, champion.Name, _configuration.GuildWarXpChampion, "guild war champion of the week");
					logger.LogInformation("Arena: {Guild} is the guild war champion of {Week}.", champion.Name, lastWeek);
				}
				catch (Exception ex)
				{
					logger.LogError(ex, "Arena: the champion's guild experience couldn't be saved to the shared database.");
				}
			}
		}
	}

	private static string Score(Match match) => $"{match.GuildA} {match.ScoreA} : {match.ScoreB} {match.GuildB}";

	private static string SydneyText(DateTime utc, bool withDay = false)
	{
		// The kind is forced to Utc because ConvertTimeFromUtc throws on a value of Local kind.
		var local = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), ArenaRanking.SydneyTime);
		// Invariant culture keeps day names and times the same for every server locale.
		return local.ToString(withDay ? "ddd HH:mm" : "HH:mm", System.Globalization.CultureInfo.InvariantCulture);
	}

	private static ValueTask TellAsync(Player player, string en, string vi)
	{
		// Players with Vietnamese as their culture language get the Vietnamese text; all others
		// get English.
		var vietnamese = string.Equals(player.Culture.TwoLetterISOLanguageName, "vi", StringComparison.OrdinalIgnoreCase);
		return player.ShowBlueMessageAsync(vietnamese ? vi : en);
	}

	private static void Refill(Player player)
	{
		// Tops up health, mana, shield and ability only when the player uses the item-aware
		// attribute system; otherwise nothing changes.
		if (player.Attributes is ItemAwareAttributeSystem attributes)
		{
			attributes[Stats.CurrentHealth]  = attributes[Stats.MaximumHealth];
			attributes[Stats.CurrentMana]    = attributes[Stats.MaximumMana];
			attributes[Stats.CurrentShield]  = attributes[Stats.MaximumShield];
			attributes[Stats.CurrentAbility] = attributes[Stats.MaximumAbility];
		}
	}

	#region Matching

	/// <summary>
	/// The caller must hold _gate. Example: a start at 20:00 with 5 close minutes is open until
	/// 19:55; a forced start is open until 20:00. It is closed whenever a match is set or queued.
	/// </summary>
	private bool SignupOpenLocked(DateTime nowUtc)
	{
		return _match is null && _pending.Count == 0 && _startUtc is { } start
			&& nowUtc < (_forced ? start : start - TimeSpan.FromMinutes(_configuration.GuildWarSignupCloseMinutes));
	}

	// home gate of each side on the war map
	private ExitGate? GateOf(IGameContext gameContext, int side)
	{
		var cfg  = _configuration;
		// The war reuses the team battle's map and gate areas: side 1 gets team A's rectangle, and
		// any other side gets team B's.
		var map  = gameContext.Configuration.Maps.FirstOrDefault(m => m.Number == cfg.TeamMapNumber);
		if (map is null)
		{
			return null;
		}

		var (x1, y1, x2, y2) = side == 1
			? (cfg.TeamAX1, cfg.TeamAY1, cfg.TeamAX2, cfg.TeamAY2)
			: (cfg.TeamBX1, cfg.TeamBY1, cfg.TeamBX2, cfg.TeamBY2);

		return new ExitGate { Map = map, X1 = x1, Y1 = y1, X2 = x2, Y2 = y2, Direction = side == 1 ? Direction.SouthEast : Direction.NorthWest,};
	}

	private async ValueTask TellFightersAsync(Match match, string en, string vi)
	{
		List<Player> fighters;
		lock (_gate)
		{
			// The list is copied under the lock so the messages can be awaited without it.
			fighters = match.Sides.Keys.ToList();
		}

		foreach (var player in fighters)
		{
			await TellAsync(player, en, vi).ConfigureAwait(false);
		}
	}

	// At the war time: the guilds with enough available members are paired; a guild left over gets no opponent.
	private async ValueTask PlanAsync(Dictionary<Guid, Signup> signups, ArenaTeams teams, ArenaRoyale royale, ILogger logger)
	{
		// A guild qualifies with at least the minimum number of available members, and each
		// fighter list is cut to the maximum in sign-up order. Pair receives each guild's stored
		// total wins and losses, or 0 for a guild with no record. It returns the pairs and at most
		// one left-over guild name.
		var cfg        = _configuration;
		var guildIds  = signups.ToDictionary(e => e.Value.Name, e => e.Key);
		var rosters   = signups.Values
			.Select(s => (s.Name, Available: s.Players.Where(p => IsAvailableForMatch(p, teams, royale)).Take(cfg.GuildWarMaxMembers).ToList(), All: s.Players))
			.ToList();

		var enough = rosters.Where(r => r.Available.Count >= cfg.GuildWarMinMembers).ToList();
		var (pairs, left) = ArenaGuildWarEngine.Pair(
			_store.Read(d => enough.Select(r => (r.Name, d.Guilds.TryGetValue(r.Name, out var g) ? g.Wins : 0, d.Guilds.TryGetValue(r.Name, out var l) ? l.Losses : 0)).ToList()));

		lock (_gate)
		{
			foreach (var (a, b) in pairs)
			{
				// Each side's fighters are fixed here and filtered again for availability when the
				// match starts.
				_pending.Add(new PendingMatch(a, guildIds[a], enough.First(r => r.Name == a).Available, b, guildIds[b], enough.First(r => r.Name == b).Available));
			}
		}

		foreach (var (name, available, all) in rosters)
		{
			// Message choice: the left-over guild is told it has no opponent, and a paired guild
			// gets its pairing. A qualified guild in neither case gets an empty text and is
			// skipped. A guild below the minimum gets its available count.
			var (en, vi) = name == left
				? ("No other guild came with enough members: your guild has no opponent this time.", "Không có bang nào khác đủ người: bang của bạn không có đối thủ lần này.")
				: available.Count >= cfg.GuildWarMinMembers
					? pairs.FirstOrDefault(p => p.Item1 == name || p.Item2 == name) is (string pairA, string pairB)
						? ($"Guild war: {pairA} against {pairB}. Wait for your match; you'll be taken to the Valley of Loren.",
						   $"Bang chiến: {pairA} đấu {pairB}. Hãy chờ tới lượt; bạn sẽ được đưa tới Thung lũng Loren.")
						: (string.Empty, string.Empty)
					: ($"Your guild had {available.Count} of the {cfg.GuildWarMinMembers} members needed in the Arena: it can't fight this time.",
					   $"Bang của bạn chỉ có {available.Count} trên {cfg.GuildWarMinMembers} người cần có mặt trong Đấu trường: lần này không được đấu.");
			if (en.Length == 0)
			{
				continue;
			}

			// All connected members who signed up are told, including those who weren't available.
			foreach (var player in all.Where(p => p.IsConnected))
			{
				await TellAsync(player, en, vi).ConfigureAwait(false);
			}
		}

		logger.LogInformation("Arena: guild war planned: {Pairs} (no opponent: {Left}).", string.Join(", ", pairs.Select(p => $"{p.Item1} vs {p.Item2}")), left ?? "-");
	}

	private static bool IsAvailableForMatch(Player p, ArenaTeams teams, ArenaRoyale royale)
	{
		// Available means online, in the world, alive, not in a duel room, and not fighting in the
		// team battle or the royale.
		return p.IsConnected && p.PlayerState.CurrentState == PlayerState.EnteredWorld && p.IsAlive
			&& p.DuelRoom is null && teams.SideOf(p) == 0 && !royale.IsFighter(p);
	}

	private async ValueTask StartAsync(IGameContext gameContext, PendingMatch pending, ArenaTeams teams, ArenaRoyale royale, ArenaDuels duels, ILogger logger)
	{
		var cfg    = _configuration;
		// Only members still available fight; a side without fighters cancels the match.
		var playersA = pending.PlayersA.Where(p => IsAvailableForMatch(p, teams, royale)).ToList();
		var playersB = pending.PlayersB.Where(p => IsAvailableForMatch(p, teams, royale)).ToList();
		// When every member of one side becomes unavailable, the match is dropped and the fighters
		// still available are told.
		if (playersA.Count == 0 || playersB.Count == 0)
		{
			foreach (var player in playersA.Concat(playersB))
			{
				await TellAsync(player, "The guild war match was cancelled because one guild had no available fighters.", "Trận bang chiến bị huỷ vì một bang không còn thành viên sẵn sàng.").ConfigureAwait(false);
			}

			logger.LogInformation("Arena: guild war {A} against {B} cancelled before start (available {CountA}:{CountB}).", pending.GuildA, pending.GuildB, playersA.Count, playersB.Count);
			return;
		}

		ArenaGuildWarEngine.TryParseFlags(cfg.GuildWarFlags, out var cells);
		// The end time counts from this moment, not from the scheduled war time. Flags start with
		// no owner, and NextFlagPointUtc keeps its default, so the first flag tick awards nothing
		// and sets the next payout time.
		var match = new Match(pending.GuildA, pending.GuildB, DateTime.UtcNow + TimeSpan.FromMinutes(cfg.GuildWarMinutes))
		{
			GuildIdA = pending.GuildIdA,
			GuildIdB = pending.GuildIdB,
			StartUtc = DateTime.UtcNow,
			Flags    = cells.Select(f => new ArenaGuildWarEngine.Flag(f.Item1, f.Item2, 0, 0, 0)).ToList(),
		};

		foreach (var player in playersA)
		{
			match.Sides[player] = 1;
		}

		foreach (var player in playersB)
		{
			match.Sides[player] = 2;
		}

		lock (_gate)
		{
			// The match is published before the warps, so attack rules and SideOf apply as
			// fighters arrive.
			_match = match;
		}

		// The respawn delay is at least 1 second, even when the configured value is 0 or negative.
		var respawn   = TimeSpan.FromSeconds(Math.Max(1, cfg.TeamRespawnSeconds));
		var flagsText = string.Join(", ", match.Flags.Select(f => $"({f.X}, {f.Y})"));
		foreach (var (player, side) in match.Sides.ToList())
		{
			// Fighters are taken out of any team or duel sign-ups so they aren't pulled into
			// another fight.
			teams.Leave(player);
			duels.Leave(player);
			player.RespawnDelay = respawn;
			var gate = GateOf(gameContext, side);
			if (gate is not null)
			{
				await player.WarpToAsync(gate).ConfigureAwait(false);
			}

			Refill(player);
			await TellAsync(
				player,
				$"Guild war: {match.GuildA} (west gate) against {match.GuildB} (east gate), {cfg.GuildWarMinutes} minutes. A kill is a point; hold the flags at {flagsText} alone for {cfg.GuildWarCaptureSeconds} s to take them: each gives a point every {cfg.GuildWarFlagPointSeconds} s.",
				$"Bang chiến: {match.GuildA} (cửa Tây) đấu {match.GuildB} (cửa Đông), {cfg.GuildWarMinutes} phút. Hạ một người được một điểm; đứng một mình ở cờ {flagsText} trong {cfg.GuildWarCaptureSeconds} giây để chiếm: mỗi cờ cho một điểm mỗi {cfg.GuildWarFlagPointSeconds} giây.").ConfigureAwait(false);
		}

		logger.LogInformation("Arena: guild war {A} against {B} started ({Count} fighters).", match.GuildA, match.GuildB, match.Sides.Count);
	}

	// Each flag steps with the living fighters of either side near it on the war map;
	// owned flags pay their guild a point every interval.
	private async ValueTask KeepFlagsAsync(Match match, DateTime nowUtc)
	{
		var cfg = _configuration;
		List<(string, string)> taken = new();
		lock (_gate)
		{
			for (var i = 0; i < match.Flags.Count; i++)
			{
				var flag  = match.Flags[i];

				int FightersNear(int side)
				{
					// Distance is the larger of the X and Y gaps, a square area. Example: with
					// radius 3 and a flag at (100, 100), a living fighter at (103, 97) on the team
					// map counts, and one at (104, 100) doesn't.
					return match.Sides.Count(e => e.Value == side && e.Key.IsAlive && e.Key.CurrentMap?.MapId == cfg.TeamMapNumber && Math.Max(Math.Abs(e.Key.Position.X - flag.X), Math.Abs(e.Key.Position.Y - flag.Y)) <= cfg.GuildWarFlagRadius);
				}

				// The engine decides capture progress and owner from the two counts.
				var after = ArenaGuildWarEngine.Step(flag, FightersNear(1), FightersNear(2), cfg.GuildWarCaptureSeconds);
				if (after.Owner != flag.Owner)
				{
					var name = after.Owner == 1 ? match.GuildA : match.GuildB;
					taken.Add(($"{name} took the flag at ({flag.X}, {flag.Y}).", $"{name} đã chiếm cờ ở ({flag.X}, {flag.Y})."));
				}

				match.Flags[i] = after;
			}

			// Each owned flag pays one point per interval. Example: guild A holds 2 flags with a
			// 10 s interval, so ScoreA gains 2 every 10 s.
			if (nowUtc >= match.NextFlagPointUtc)
			{
				match.NextFlagPointUtc = nowUtc + TimeSpan.FromSeconds(cfg.GuildWarFlagPointSeconds);
				match.ScoreA += match.Flags.Count(f => f.Owner == 1);
				match.ScoreB += match.Flags.Count(f => f.Owner == 2);
			}
		}

		foreach (var (en, vi) in taken)
		{
			await TellFightersAsync(match, $"{en} {Score(match)}", $"{vi} {Score(match)}").ConfigureAwait(false);
		}
	}

	private async ValueTask FinishAsync(Match match, DateTime nowUtc, ILogger logger)
	{
		var cfg  = _configuration;
		var week = ArenaRanking.WeekKey(nowUtc);
		// Records are keyed by guild name. Guild A gets Winner and guild B gets its negation, so
		// +1 is a win, -1 a loss and 0 a draw for each side. Weekly counts restart when a record's
		// week differs.
		_store.Mutate(d =>
		{
			foreach (var (guild, value) in new[] { (match.GuildA, match.Winner), (match.GuildB, -match.Winner) })
			{
				if (!d.Guilds.TryGetValue(guild, out var record))
				{
					record       = new ArenaGuildRecord { Name = guild };
					d.Guilds[guild] = record;
				}

				record.GuildId = guild == match.GuildA ? match.GuildIdA : match.GuildIdB;
				if (record.Week != week)
				{
					record.Week       = week;
					record.WeekWins   = 0;
					record.WeekLosses = 0;
				}

				switch (value)
				{
					case > 0:
						record.Wins++;
						record.WeekWins++;
						break;
					case < 0:
						record.Losses++;
						record.WeekLosses++;
						break;
					default:
						record.Draws++;
						break;
				}
			}

			return (true, 0);
		});

		// Guild experience for both guilds, then arena points for each fighter.
		var shared = ArenaShared.Current;
		if (shared is not null)
		{
			try
			{
				// Each guild earns win or loss xp; guilds without an id are skipped. The key joins
				// the match start time with the guild id.
				foreach (var (guildId, guildName, won) in new[] { (match.GuildIdA, match.GuildA, match.Winner > 0), (match.GuildIdB, match.GuildB, match.Winner < 0) })
				{
					var xp = won ? cfg.GuildWarXpWin : cfg.GuildWarXpLoss;
					if (xp > 0 && guildId != Guid.Empty)
					{
						shared.OweGuildXp($"guildwar:{match.StartUtc:O}:{guildId}", guildId, guildName, xp, won ? "guild war won" : "guild war fought");
					}
				}
			}
			catch (Exception ex)
			{
				// A failure is logged and the fighters still receive their points and messages.
				logger.LogError(ex, "Arena: the guild war's guild experience couldn't be saved to the shared database.");
			}
		}

		var day = ArenaRanking.SydneyDay(nowUtc);
		List<(Player Player, int Side)> sides;
		lock (_gate)
		{
			sides = match.Sides.Select(e => (e.Key, e.Value)).ToList();
		}

		foreach (var (player, side) in sides)
		{
			// Side 1 wins on Winner 1 and side 2 on Winner -1, so a draw is a win for nobody.
			var         won    = match.Winner == (side == 1 ? 1 : -1);
			var         points = 0;
			var         shared2 = ArenaShared.Current;
			if (shared2 is not null && player.Account?.LoginName is { Length: > 0 } login)
			{
				try
				{
					// The points shown are what AddPoints returns under the daily cap; they stay 0
					// without the shared database or a login name, or when the call fails.
					points = shared2.AddPoints(login, won ? cfg.GuildWarPointsWin : cfg.GuildWarPointsLoss, cfg.DailyPointsCap, day);
				}
				catch (Exception ex)
				{
					player.Logger.LogError(ex, "Arena: the guild war's points couldn't be saved to the shared database.");
				}
			}

			// Used only when the match wasn't a draw.
			var winnerName = match.Winner > 0 ? match.GuildA : match.GuildB;
			var (en, vi) = match.Winner == 0
				? ($"The guild war ended in a draw ({Score(match)}). +{points} arena points.",
				   $"Bang chiến hoà ({Score(match)}). +{points} điểm Đấu trường.")
				: (won
					? ($"{winnerName} won the guild war ({Score(match)})! +{points} arena points.",
					   $"{winnerName} thắng bang chiến ({Score(match)})! +{points} điểm Đấu trường.")
					: ($"{winnerName} won the guild war ({Score(match)}). +{points} arena points.",
					   $"{winnerName} thắng bang chiến ({Score(match)}). +{points} điểm Đấu trường."));
			await TellAsync(player, en, vi).ConfigureAwait(false);
		}

		logger.LogInformation("Arena: guild war ended {Score} (winner {Winner}).", Score(match), match.Winner);
	}

	private async ValueTask CloseAsync(IGameContext gameContext, Match match)
	{
		var cfg  = _configuration;
		// Fighters who are offline or dead aren't warped; _match is already null, so RespawnGateOf
		// no longer sends them to a war gate.
		var home = cfg.HomeGate(gameContext.Configuration);
		foreach (var player in match.Sides.Keys.ToList())
		{
			player.RespawnDelay = null;
			if (player.IsConnected && player.IsAlive && home is not null)
			{
				await player.WarpToAsync(home).ConfigureAwait(false);
				Refill(player);
			}
		}
	}

	/// <summary>
	/// A paired match waiting in the queue, with each side's fighters fixed at planning time.
	/// </summary>
	private sealed record PendingMatch(string GuildA, Guid GuildIdA, List<Player> PlayersA, string GuildB, Guid GuildIdB, List<Player> PlayersB);

	#endregion

	/// <summary>
	/// One guild's sign-up: the name seen at the first Join and its players in sign-up order.
	/// </summary>
	private sealed class Signup
	{
		public Signup(string name)
		{
			Name = name;
			Players = new List<Player>();
		}

		public string Name { get; }

		public List<Player> Players { get; }
	}

	/// <summary>
	/// A match's mutable state, read and written under _gate. Sides maps fighters to 1 (guild A) or
	/// 2 (guild B); Winner is 1, -1 or 0.
	/// </summary>
	private sealed class Match
	{
		public Match(string guildA, string guildB, DateTime endsUtc)
		{
			GuildA = guildA;
			GuildB = guildB;
			EndsUtc = endsUtc;
		}

		public string GuildA { get; }

		public string GuildB { get; }

		public Guid GuildIdA { get; init; }

		public Guid GuildIdB { get; init; }

		public DateTime StartUtc { get; init; }

		public Dictionary<Player, int> Sides { get; } = new();

		public Dictionary<Player, int> Kills { get; } = new();

		public List<ArenaGuildWarEngine.Flag> Flags { get; init; } = new();

		public DateTime EndsUtc { get; }

		public DateTime NextFlagPointUtc { get; set; }

		public int ScoreA { get; set; }

		public int ScoreB { get; set; }

		public bool Ended { get; set; }

		public int Winner { get; set; }

		public DateTime ClosesUtc { get; set; }
	}
}
