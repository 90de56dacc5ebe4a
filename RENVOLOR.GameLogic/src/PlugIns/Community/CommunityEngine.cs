using System.Collections.Concurrent;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using RENVOLOR.GameLogic.PlugIns.Missions;

namespace RENVOLOR.GameLogic.PlugIns.Community;

/// <summary>
/// The community rules, with no sockets in it: the Discord and Zalo claims,
/// the event codes and winners, the rare drops and the highlights. Coin rewards
/// are returned as a <see cref="CoinGrant"/> for the caller to pay; the in-game
/// goods of an event reward are kept as owed to the character.
/// </summary>
public sealed class CommunityEngine
{
	/// <summary>The highlights kept, newest first.</summary>
	public const int HighlightsKept = 100;

	/// <summary>
	/// No I, O, 0 or 1, so a code read out or copied by hand is not misread. With 32 characters,
	/// GetInt32 picks each one evenly.
	/// </summary>
	private const string CodeAlphabet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

	private static readonly string[] LocalFormats =
	[
		"yyyy-MM-dd HH:mm", "yyyy-MM-ddTHH:mm", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss",
		"yyyy-MM-dd"
	];

	private readonly ConcurrentDictionary<string, DateTime> _lastDropPost = new(StringComparer.Ordinal);

	public CommunityEngine(CommunityConfiguration configuration, CommunityStore store)
	{
		Configuration = configuration;
		Store = store;
		// the same resolution the mission clock uses, so Community and the
		// missions read one clock
		TimeZone = new MissionClock(configuration.TimeZone).TimeZone;
	}

	public CommunityConfiguration Configuration { get; }
	public CommunityStore Store { get; }
	public TimeZoneInfo TimeZone { get; }

	// ---- the reference of a grant, the key a reprice matches ---------------

	/// <summary>The key of the one Discord reward this account can ever get.</summary>
	public static string DiscordReference(string login) => "renvolor-community:discord:" + Key(login);

	/// <summary>The key of the one Zalo reward this account can ever get.</summary>
	public static string ZaloReference(string login) => "renvolor-community:zalo:" + Key(login);

	/// <summary>The key of one event reward, per account and per character.</summary>
	public static string EventReference(CommunityEventEntry entry) =>
		entry.Winner
			? "renvolor-community:event:" + entry.EventId + ":winner:" + Key(entry.Character)
			: "renvolor-community:event:" + entry.EventId + ":code:" + Key(entry.Login);

	// ---- the code --------------------------------------------------------

	/// <summary>The form a code is matched in: the letters and digits, in capitals,
	/// so a dash or a space or a lower case letter does not miss it.</summary>
	public static string NormalizeCode(string? code)
	{
		// Every letter or digit counts, beyond ASCII too; "ab-12 c" becomes "AB12C".
		return new string((code ?? string.Empty).Where(char.IsLetterOrDigit).Select(char.ToUpperInvariant).ToArray());
	}

	// ---- templates -------------------------------------------------------

	/// <summary>{Name} is replaced by its value; a name that is not there is left
	/// written, so a typo in a template shows instead of erasing a word.</summary>
	public static string Fill(string? template, IReadOnlyDictionary<string, string> values)
	{
		var text = new StringBuilder(template ?? string.Empty);
		foreach (var (name, value) in values)
		{
			// Names are replaced in the dictionary's order, so a value holding "{Other}" may be
			// replaced again by a later name.
			text.Replace("{" + name + "}", value);
		}
		// The trim turns a template that leaves only spaces into an empty text.
		return text.ToString().Trim();
	}

	/// <summary>Reads a "group number" item id, the group first. The group is read
	/// in 0 to 15 and the number in 0 to 511; null when a part will not read.</summary>
	public static (int Group, int Number)? ParseItem(string? text)
	{
		// "12 345", "12,345", "12/345" and "12:345" all read. NumberStyles.None refuses signs, so
		// "+3" will not read.
		var parts = (text ?? string.Empty).Split(new[] { ' ', ',', '/', ':' }, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length != 2
			|| !int.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out var group)
			|| group is < 0 or > 15
			|| !int.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out var number)
			|| number is < 0 or > 511)
		{
			return null;
		}
		return (group, number);
	}

	// ---- the clock -------------------------------------------------------

	/// <summary>The site's local reading of a UTC moment, for the time shown.</summary>
	public DateTime ToLocal(DateTime utc) => TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), TimeZone);

	/// <summary>An event's window as a UTC moment, or null when it was not written.
	/// A reading that names a moment the clocks skip is moved past the skip, the
	/// first legal moment after it; a reading the clocks repeat is the earlier.</summary>
	public DateTime? ToUtc(string? local)
	{
		if (string.IsNullOrWhiteSpace(local)
			|| !DateTime.TryParseExact(local.Trim(), LocalFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var reading))
		{
			return null;
		}
		// A Local kind would make ConvertTimeToUtc throw for a zone other than the machine's;
		// Unspecified has it read in the event's zone.
		reading = DateTime.SpecifyKind(reading, DateTimeKind.Unspecified);
		// A skipped reading is walked forward a minute at a time, for at most
		// three hours.
		for (var step = 0; step < 180 && TimeZone.IsInvalidTime(reading); reading = reading.AddMinutes(1), step++)
		{
		}
		if (TimeZone.IsAmbiguousTime(reading))
		{
			var offsets = TimeZone.GetAmbiguousTimeOffsets(reading);
			var later = offsets.Max();
			// A repeated reading has two offsets, and subtracting the larger gives the earlier UTC
			// moment. With offsets of +2 and +1 hours, 02:30 local gives 00:30 UTC, the first
			// pass, rather than 01:30.
			return DateTime.SpecifyKind(reading - later, DateTimeKind.Utc);
		}
		// ConvertTimeToUtc throws on a reading the clocks skip, which is why the walk above comes
		// first; it covers any skip of up to three hours.
		return TimeZoneInfo.ConvertTimeToUtc(reading, TimeZone);
	}

	// ---- the event -------------------------------------------------------

	/// <summary>Where a moment sits in an event's window.</summary>
	public CommunityEventPhase Phase(CommunityEventDefinition definition, DateTime nowUtc)
	{
		var start = ToUtc(definition.Start);
		// A start or end that is empty or will not read sets no bound, so the window is open on
		// that side.
		if (start != null && nowUtc < start.Value)
		{
			return CommunityEventPhase.Upcoming;
		}
		var end = ToUtc(definition.End);
		// The end is exclusive: at exactly the end moment the event has ended.
		return end != null && nowUtc >= end.Value ? CommunityEventPhase.Ended : CommunityEventPhase.Open;
	}

	/// <summary>The switched on events with their phase, in the order the
	/// configuration lists them.</summary>
	public IReadOnlyList<(CommunityEventDefinition Definition, CommunityEventPhase Phase)> Events(DateTime nowUtc)
	{
		// An event with no Id is left out, since the Id makes its entry and dedupe keys.
		return Configuration.Events.Where(e => e.Enabled && !string.IsNullOrWhiteSpace(e.Id))
			.Select(e => (e, Phase(e, nowUtc))).ToList();
	}

	// ---- the account -----------------------------------------------------

	/// <summary>One account's own answer, copied out of the store.</summary>
	public CommunityAccountState? Account(string login)
	{
		lock (Store.Lock)
		{
			return Store.Data.Accounts.TryGetValue(Key(login), out var state) ? Copy(state) : null;
		}
	}

	/// <summary>The reward the Discord account is owed: the result of entitling it
	/// and the grant to pay.</summary>
	public (CommunityClaimResult Result, CoinGrant? Grant) ClaimDiscord(string login, string discordUserId, DateTime nowUtc)
	{
		var reward = Configuration.Discord;
		// A reward of zero coins or less counts as switched off.
		if (!reward.Enabled || reward.Coins <= 0 || string.IsNullOrWhiteSpace(login))
		{
			return (CommunityClaimResult.Off, null);
		}
		lock (Store.Lock)
		{
			var state = State(login);
			if (state.DiscordPaidAtUtc != null)
			{
				return (CommunityClaimResult.AlreadyPaid, null);
			}
			// An account with no Discord user linked is told so.
			if (string.IsNullOrWhiteSpace(discordUserId))
			{
				return (CommunityClaimResult.NotLinked, null);
			}
			// A Discord user is paid once; the first account paid keeps it, the
			// rest are refused.
			if (Store.Data.PaidDiscordUsers.TryGetValue(discordUserId, out var owner) && owner != Key(login))
			{
				return (CommunityClaimResult.DiscordUserUsed, null);
			}
			// The claim is recorded under the lock before the grant is returned, so two calls for
			// one login give a single Ok.
			state.DiscordPaidAtUtc = nowUtc;
			state.DiscordUserId = discordUserId;
			Store.Data.PaidDiscordUsers[discordUserId] = Key(login);
			Store.Changed();
			return (CommunityClaimResult.Ok,
				new CoinGrant(login, reward.CoinType, reward.Coins, "Community: Discord account linked", DiscordReference(login)));
		}
	}

	/// <summary>Opens the Zalo request, or returns the one already open with its
	/// code. Approved accounts are not opened again.</summary>
	public (CommunityClaimResult Result, string? Code) RequestZalo(string login, string? character, string? zaloName, DateTime nowUtc)
	{
		var reward = Configuration.Zalo;
		if (!reward.Enabled || reward.Coins <= 0 || string.IsNullOrWhiteSpace(login))
		{
			return (CommunityClaimResult.Off, null);
		}
		lock (Store.Lock)
		{
			var state = State(login);
			var name = (zaloName ?? string.Empty).Trim();
			// Names are kept to at most 40 characters.
			if (name.Length > 40)
			{
				name = name[..40];
			}
			switch (state.ZaloStatus)
			{
				case ZaloClaimStatus.Pending:
					// An empty name never erases the name already stored.
					if (name.Length > 0 && name != state.ZaloName)
					{
						state.ZaloName = name;
						Store.Changed();
					}
					return (CommunityClaimResult.Pending, state.ZaloCode);
				case ZaloClaimStatus.Approved:
					return (CommunityClaimResult.AlreadyPaid, state.ZaloCode);
				// Any status other than Pending and Approved, Rejected included, opens a new
				// request with a new code and a cleared decision time.
				default:
					state.ZaloStatus = ZaloClaimStatus.Pending;
					// Six characters from a 32-letter alphabet give 32^6, about 1.07 billion
					// codes.
					state.ZaloCode = "Z-" + RandomCode(6);
					state.ZaloName = name.Length > 0 ? name : null;
					state.ZaloCharacter = character;
					state.ZaloRequestedAtUtc = nowUtc;
					state.ZaloDecidedAtUtc = null;
					Store.Changed();
					return (CommunityClaimResult.Ok, state.ZaloCode);
			}
		}
	}

	/// <summary>The requests waiting for an answer, oldest first.</summary>
	public IReadOnlyList<CommunityAccountState> PendingZalo()
	{
		lock (Store.Lock)
		{
			return Store.Data.Accounts.Values.Where(a => a.ZaloStatus == ZaloClaimStatus.Pending)
				.OrderBy(a => a.ZaloRequestedAtUtc).Select(Copy).ToList();
		}
	}

	/// <summary>The finished requests, newest answer first.</summary>
	public IReadOnlyList<CommunityAccountState> DecidedZalo(int count)
	{
		lock (Store.Lock)
		{
			return Store.Data.Accounts.Values
				.Where(a => a.ZaloStatus is ZaloClaimStatus.Approved or ZaloClaimStatus.Rejected)
				.OrderByDescending(a => a.ZaloDecidedAtUtc).Take(count).Select(Copy).ToList();
		}
	}

	/// <summary>Approves or rejects one pending request; false when there is none.</summary>
	public bool DecideZalo(string login, bool approve, DateTime nowUtc)
	{
		lock (Store.Lock)
		{
			// Only a pending request can be decided, so deciding twice does not move the decision
			// time.
			if (!Store.Data.Accounts.TryGetValue(Key(login), out var state) || state.ZaloStatus != ZaloClaimStatus.Pending)
			{
				return false;
			}
			state.ZaloStatus = approve ? ZaloClaimStatus.Approved : ZaloClaimStatus.Rejected;
			state.ZaloDecidedAtUtc = nowUtc;
			Store.Changed();
			return true;
		}
	}

	/// <summary>The approved Zalo requests not paid yet, as grants to pay; a grant
	/// not paid stays approved for the next pass.</summary>
	public IReadOnlyList<CoinGrant> ZaloToPay()
	{
		var reward = Configuration.Zalo;
		if (!reward.Enabled || reward.Coins <= 0)
		{
			return Array.Empty<CoinGrant>();
		}
		lock (Store.Lock)
		{
			// Nothing is marked here. A grant stays listed, with the same reference each pass,
			// until MarkZaloPaid is called for its login.
			return Store.Data.Accounts.Values
				.Where(a => a.ZaloStatus == ZaloClaimStatus.Approved && a.ZaloPaidAtUtc == null)
				.Select(a => new CoinGrant(a.Login, reward.CoinType, reward.Coins, "Community: joined the Zalo group", ZaloReference(a.Login)))
				.ToList();
		}
	}

	/// <summary>Written once the row is in the account.</summary>
	public void MarkZaloPaid(string login, DateTime nowUtc)
	{
		lock (Store.Lock)
		{
			// An unknown login is ignored.
			if (Store.Data.Accounts.TryGetValue(Key(login), out var state))
			{
				state.ZaloPaidAtUtc = nowUtc;
				Store.Changed();
			}
		}
	}

	// ---- the entry -------------------------------------------------------

	/// <summary>Takes an entry for an event by its code, for the account logged in
	/// on the named character. The event that is open wins the code; otherwise the
	/// first event with the code tells whether it is upcoming or ended.</summary>
	public (CommunityCodeResult Result, CommunityEventDefinition? Event) EnterCode(string login, string? character, string? code, DateTime nowUtc)
	{
		var normalized = NormalizeCode(code);
		if (normalized.Length == 0 || string.IsNullOrWhiteSpace(login) || string.IsNullOrWhiteSpace(character))
		{
			return (CommunityCodeResult.Unknown, null);
		}
		var matches = Events(nowUtc).Where(e => NormalizeCode(e.Definition.Code) == normalized).ToList();
		if (matches.Count == 0)
		{
			return (CommunityCodeResult.Unknown, null);
		}
		// FirstOrDefault on a tuple list gives the default tuple, whose Event is null, so that
		// null is the test for no open event.
		var open = matches.FirstOrDefault(m => m.Phase == CommunityEventPhase.Open).Definition;
		if (open == null)
		{
			// With no open event, the first match in configuration order decides between Upcoming
			// and Ended.
			var first = matches[0];
			return (first.Phase == CommunityEventPhase.Upcoming ? CommunityCodeResult.NotStarted : CommunityCodeResult.Ended, first.Definition);
		}
		lock (Store.Lock)
		{
			// The dedupe is per event and per account, so a second character on the same account
			// gets AlreadyEntered; the value kept is the character that entered.
			var dedupe = open.Id + "|" + Key(login);
			if (Store.Data.CodeAccounts.ContainsKey(dedupe))
			{
				return (CommunityCodeResult.AlreadyEntered, open);
			}
			Store.Data.CodeAccounts[dedupe] = character;
			AddEntry(open, character, login, winner: false, nowUtc);
			return (CommunityCodeResult.Ok, open);
		}
	}

	/// <summary>The winners of the events that have started, open or ended, that
	/// have no recorded entry yet; they are recorded through
	/// <see cref="RecordWinner"/>.</summary>
	public IReadOnlyList<(CommunityEventDefinition Event, string Character)> WinnersToRecord(DateTime nowUtc)
	{
		var result = new List<(CommunityEventDefinition, string)>();
		lock (Store.Lock)
		{
			foreach (var (definition, phase) in Events(nowUtc))
			{
				if (phase == CommunityEventPhase.Upcoming)
				{
					continue;
				}
				// Winners are trimmed, blanks dropped and names differing only in case counted
				// once, matching the case-insensitive entry key.
				foreach (var name in definition.Winners.Select(w => w.Trim()).Where(w => w.Length > 0).Distinct(StringComparer.OrdinalIgnoreCase))
				{
					if (!Store.Data.Entries.ContainsKey(EntryKey(definition.Id, name, winner: true)))
					{
						result.Add((definition, name));
					}
				}
			}
		}
		return result;
	}

	/// <summary>Records a winner with its login and the rewards entitled; false
	/// when the row was already there. The coins are paid later through
	/// <see cref="CoinsToPay"/>.</summary>
	public bool RecordWinner(CommunityEventDefinition definition, string character, string? login, DateTime nowUtc)
	{
		lock (Store.Lock)
		{
			// Checked again under the lock, since the list from WinnersToRecord may be stale by
			// now.
			if (Store.Data.Entries.ContainsKey(EntryKey(definition.Id, character, winner: true)))
			{
				return false;
			}
			AddEntry(definition, character, login, winner: true, nowUtc);
			return true;
		}
	}

	/// <summary>The unpaid entries that came with a login, with the coins they
	/// carry; the coins of a reward are paid here, the goods by the character.</summary>
	public IReadOnlyList<(CommunityEventEntry Entry, CoinGrant Grant)> CoinsToPay()
	{
		var grants = new List<(CommunityEventEntry, CoinGrant)>();
		lock (Store.Lock)
		{
			foreach (var entry in Store.Data.Entries.Values.Where(e => !e.CoinsPaid))
			{
				// The definition is found among all configured events, switched off ones included.
				// An entry whose event is gone, whose reward has no coins or which has no login is
				// marked paid, so it is never offered again, even if coins are configured later.
				var definition = Configuration.Events.FirstOrDefault(e => e.Id == entry.EventId);
				if (definition == null || definition.Reward.Coins <= 0 || string.IsNullOrEmpty(entry.Login))
				{
					entry.CoinsPaid = true;
					Store.Changed();
					continue;
				}
				var reason = entry.Winner ? "Community event " + definition.Id + ": winner " + entry.Character
					: "Community event " + definition.Id + ": code entered by " + entry.Character;
				// Login is not empty here, since that case was marked paid above.
				grants.Add((entry, new CoinGrant(entry.Login!, definition.Reward.CoinType, definition.Reward.Coins, reason, EventReference(entry))));
			}
		}
		return grants;
	}

	/// <summary>Written once the coins are in the account.</summary>
	public void MarkCoinsPaid(CommunityEventEntry entry)
	{
		lock (Store.Lock)
		{
			entry.CoinsPaid = true;
			Store.Changed();
		}
	}

	/// <summary>An event's entrants, newest first; own copies, so a caller cannot
	/// change what was paid or is owed.</summary>
	public IReadOnlyList<CommunityEventEntry> EntriesOf(string eventId)
	{
		lock (Store.Lock)
		{
			return Store.Data.Entries.Values.Where(e => e.EventId == eventId).OrderByDescending(e => e.AtUtc)
				.Select(e => new CommunityEventEntry { EventId = e.EventId, Character = e.Character, Login = e.Login, Winner = e.Winner, AtUtc = e.AtUtc, CoinsPaid = e.CoinsPaid })
				.ToList();
		}
	}

	/// <summary>Where one account and character stand in one event: whether the
	/// account took the code, and whether the character has a winner entry.</summary>
	public (bool CodeTaken, bool Played) Took(string eventId, string? login, string? character)
	{
		lock (Store.Lock)
		{
			return (Store.Data.CodeAccounts.ContainsKey(eventId + "|" + Key(login)),
				Store.Data.Entries.ContainsKey(EntryKey(eventId, character ?? string.Empty, true)));
		}
	}

	// ---- what is owed ----------------------------------------------------

	/// <summary>What an event owes a character, as a new list.</summary>
	public IReadOnlyList<CommunityOwedReward> Owed(string? character)
	{
		lock (Store.Lock)
		{
			return Store.Data.Owed.TryGetValue(Key(character), out var owed) ? owed.ToList() : new List<CommunityOwedReward>();
		}
	}

	/// <summary>Removes what an event owes a character and returns it to the
	/// caller, which returns whatever it could not hand out.</summary>
	public IReadOnlyList<CommunityOwedReward> TakeOwed(string? character)
	{
		lock (Store.Lock)
		{
			// The removal and the return happen under one lock, so two takers never both receive
			// the same rows.
			if (!Store.Data.Owed.Remove(Key(character), out var owed))
			{
				return Array.Empty<CommunityOwedReward>();
			}
			Store.Changed();
			return owed;
		}
	}

	/// <summary>Puts back what an event still owed a character, not counting a row
	/// with a reference already owed again meanwhile.</summary>
	public void ReturnOwed(string? character, IEnumerable<CommunityOwedReward> rewards)
	{
		lock (Store.Lock)
		{
			var pending = rewards.ToList();
			if (pending.Count == 0)
			{
				return;
			}
			if (Store.Data.Owed.TryGetValue(Key(character), out var existing))
			{
				// Rows are matched by Reference, so a reward owed again meanwhile is not owed
				// twice.
				existing.AddRange(pending.Where(r => existing.All(e => e.Reference != r.Reference)));
			}
			else
			{
				// pending is a list made here, so the store does not share the caller's
				// collection.
				Store.Data.Owed[Key(character)] = pending;
			}
			Store.Changed();
		}
	}

	// ---- the drops -------------------------------------------------------

	/// <summary>Whether a drop on this map passes the drop filter.</summary>
	public bool IsRareDrop(int group, int number, int level, bool excellent, bool ancient, int map)
	{
		var filter = Configuration.Drops;
		// An empty map list lets every map through.
		if (filter.Maps.Count > 0 && !filter.Maps.Contains((short)map))
		{
			return false;
		}
		// Past the map filter, any one rule passing is enough.
		if (excellent && filter.Excellent)
		{
			return true;
		}
		if (ancient && filter.Ancient)
		{
			return true;
		}
		// A minimum level of zero or less switches the level rule off.
		if (filter.MinimumLevel > 0 && level >= filter.MinimumLevel)
		{
			return true;
		}
		// Item entries are read on every call; one that will not read matches nothing.
		return filter.Items.Select(ParseItem).Any(i => i is { } item && item.Group == group && item.Number == number);
	}

	/// <summary>Whether this player's drop line is due, at most once per configured
	/// cooldown; a slot that is due is taken at once.</summary>
	public bool TryTakeDropSlot(string player, DateTime nowUtc)
	{
		// A negative cooldown counts as zero, so every drop is due.
		var cooldown = TimeSpan.FromSeconds(Math.Max(0, Configuration.DropCooldownSeconds));
		var key = Key(player);
		// The last post times live only in memory and start empty with each new engine; players
		// are matched trimmed and in any case.
		if (_lastDropPost.TryGetValue(key, out var last) && nowUtc - last < cooldown)
		{
			return false;
		}
		_lastDropPost[key] = nowUtc;
		return true;
	}

	// ---- everything that calls at the site -------------------------------

	/// <summary>Builds one message from its templates, keeps it among the
	/// highlights when it goes to the website and is not empty, and returns it;
	/// null when the kind is switched off.</summary>
	public CommunityHighlight? Post(CommunityPostKind kind, IReadOnlyDictionary<string, string> valuesEn, IReadOnlyDictionary<string, string>? valuesVi, DateTime nowUtc)
	{
		var setting = Configuration.Post(kind);
		if (!setting.Enabled)
		{
			return null;
		}
		var english = Fill(setting.TextEn, valuesEn);
		// Vietnamese falls back to the English template, and to the English values when none are
		// given.
		var vietnamese = Fill(string.IsNullOrWhiteSpace(setting.TextVi) ? setting.TextEn : setting.TextVi, valuesVi ?? valuesEn);

		var highlight = new CommunityHighlight
		{
			AtUtc = nowUtc, Kind = kind,
			TextEn = english,
			TextVi = vietnamese.Length > 0 ? vietnamese : english
		};
		// An empty English text is not kept, even when it goes to the website.
		if (setting.ToWebsite && english.Length > 0)
		{
			lock (Store.Lock)
			{
				var list = Store.Data.Highlights;
				// Newest at index 0; the list is cut back to HighlightsKept, so the 101st insert
				// drops the oldest.
				list.Insert(0, highlight);
				if (list.Count > HighlightsKept)
				{
					list.RemoveRange(HighlightsKept, list.Count - HighlightsKept);
				}
				Store.Changed();
			}
		}
		return highlight;
	}

	/// <summary>The last highlights, newest first.</summary>
	public IReadOnlyList<CommunityHighlight> Highlights(int count)
	{
		lock (Store.Lock)
		{
			// A count of zero or less gives an empty list.
			return Store.Data.Highlights.Take(Math.Max(0, count)).ToList();
		}
	}

	/// <summary>Removes the highlight with this moment and English text; false when there is none.</summary>
	public bool RemoveHighlight(DateTime atUtc, string textEn)
	{
		lock (Store.Lock)
		{
			// Every highlight with this moment and text is removed, duplicates included.
			var removed = Store.Data.Highlights.RemoveAll(h => h.AtUtc == atUtc && h.TextEn == textEn) > 0;
			if (removed)
			{
				Store.Changed();
			}
			return removed;
		}
	}

	// ---- internals -------------------------------------------------------

	// Logins and characters are matched trimmed and in any case.
	private static string Key(string? text) => (text ?? string.Empty).Trim().ToLowerInvariant();

	/// <summary>The key of an entry: one per event, per kind of entry and per
	/// character.</summary>
	private static string EntryKey(string eventId, string character, bool winner) =>
		$"{eventId}|{(winner ? "w" : "c")}|{Key(character)}";

	private static string RandomCode(int length)
	{
		return string.Create(length, 0, static (span, _) =>
		{
			for (var i = 0; i < span.Length; i++)
			{
				span[i] = CodeAlphabet[RandomNumberGenerator.GetInt32(CodeAlphabet.Length)];
			}
		});
	}

	/// <summary>
	/// Callers get a copy, so they cannot change the stored state outside the lock.
	/// </summary>
	private static CommunityAccountState Copy(CommunityAccountState s) => new()
	{
		Login = s.Login,
		DiscordPaidAtUtc = s.DiscordPaidAtUtc, DiscordUserId = s.DiscordUserId,
		ZaloStatus = s.ZaloStatus, ZaloCode = s.ZaloCode, ZaloName = s.ZaloName,
		ZaloCharacter = s.ZaloCharacter, ZaloRequestedAtUtc = s.ZaloRequestedAtUtc,
		ZaloDecidedAtUtc = s.ZaloDecidedAtUtc, ZaloPaidAtUtc = s.ZaloPaidAtUtc
	};

	/// <summary>
	/// The row is added on first touch and keeps the login as written, trimmed; callers hold
	/// Store.Lock.
	/// </summary>
	private CommunityAccountState State(string login)
	{
		var key = Key(login);
		if (!Store.Data.Accounts.TryGetValue(key, out var state))
		{
			state = new CommunityAccountState { Login = login.Trim() };
			Store.Data.Accounts[key] = state;
		}
		return state;
	}

	/// <summary>
	/// Callers hold Store.Lock. An entry with the same key is overwritten.
	/// </summary>
	private void AddEntry(CommunityEventDefinition definition, string character, string? login, bool winner, DateTime nowUtc)
	{
		// The entry is stored under its key, and the goods of the reward, when
		// there are any, are owed to the character.
		var entry = new CommunityEventEntry { EventId = definition.Id, Character = character, Login = login, Winner = winner, AtUtc = nowUtc };
		Store.Data.Entries[EntryKey(definition.Id, character, winner)] = entry;
		var prize = definition.Reward;
		// Goods are owed only when there is zen or an item with a positive count; zero-count items
		// are dropped from what is owed.
		if (prize.Zen > 0 || prize.Items.Any(i => i.Count > 0))
		{
			var grant = new CommunityOwedReward
			{
				Reference = EventReference(entry) + ":goods",
				EventId = definition.Id,
				TitleEn = definition.TitleEn,
				TitleVi = definition.TitleVi,
				Reward = new MissionReward { Zen = prize.Zen, Items = prize.Items.Where(i => i.Count > 0).ToList() }
			};
			if (Store.Data.Owed.TryGetValue(Key(character), out var owed))
			{
				owed.Add(grant);
			}
			else
			{
				Store.Data.Owed[Key(character)] = [grant];
			}
		}
		Store.Changed();
	}
}
