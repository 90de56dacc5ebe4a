using System.Collections.Concurrent;
using System.Globalization;

using Microsoft.Extensions.Logging;

using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.GameLogic.CastleSiege;
using RENVOLOR.GameLogic.PlugIns.Community;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.GameLogic.Views.Inventory;

#nullable enable

namespace RENVOLOR.GameLogic.PlugIns.Guilds;

public partial class GuildsPlugIn
{
	/// <summary>How often the tick runs at most.</summary>
	private static readonly TimeSpan TickInterval = TimeSpan.FromMinutes(1);

	/// <summary>The duration of the guild buff; it is renewed on every tick.</summary>
	private static readonly TimeSpan BuffDuration = TimeSpan.FromMinutes(5);

	/// <summary>How long a looked up guild key is used before it is looked up again.</summary>
	private static readonly TimeSpan GuildKeyLifetime = TimeSpan.FromMinutes(10);

	/// <summary>The game servers in this process, by their number.</summary>
	private static readonly ConcurrentDictionary<byte, IGameContext> Contexts = new();

	/// <summary>The looked up guild keys, by the guild server's guild id.</summary>
	private static readonly ConcurrentDictionary<uint, (GuildKey Key, DateTime Looked)> GuildKeys = new();

	/// <summary>The magic effect of a guild level.</summary>
	private static readonly MagicEffectDefinition BuffDefinition = new()
	{
		Number = BuffEffectNumber,
		Name = (LocalizedString) "RENVOLOR guild buff",
		SubType = (byte) BuffEffectNumber,
		InformObservers = false,
		StopByDeath = false,
		SendDuration = false
	};

	/// <summary>Whether this character counts for the guild ladder (no offline player, bot or template player).</summary>
	private static bool IsCounted(Player player)
		=> player is not Offline.OfflinePlayer && player.Account is { IsBot: false } && !player.IsTemplatePlayer && player.SelectedCharacter is not null;

	/// <summary>The character's key: the character's id, and the account's login name.</summary>
	private static bool TryGetKeys(Player player, out string characterId, out string login)
	{
		characterId = player.SelectedCharacter?.Id.ToString() ?? string.Empty;
		login = player.Account?.LoginName ?? string.Empty;
		// An empty Guid still prints as a non-empty string, so it needs its own check.
		return characterId.Length > 0 && login.Length > 0 && player.SelectedCharacter!.Id != Guid.Empty;
	}

	private static bool IsVietnamese(Player player)
		=> player.Culture.TwoLetterISOLanguageName == "vi";

	/// <summary>
	/// Contexts that aren't game servers count as number 0, the lowest.
	/// </summary>
	private static byte ServerIdOf(IGameContext context)
		=> context is IGameServerContext serverContext ? serverContext.Id : (byte) 0;

	/// <summary>The key of the character's guild, or null when the character has no guild.</summary>
	/// <remarks>
	/// The persistent id and name are asked from the guild server and cached for <see cref="GuildKeyLifetime"/>.
	/// </remarks>
	private static async ValueTask<GuildKey?> GuildOfAsync(Player player)
	{
		GuildMemberStatus? status = player.GuildStatus;
		// A guild id of 0 means no guild.
		if (status is not { GuildId: > 0 }
			|| player.GameContext is not IGameServerContext serverContext)
		{
			return null;
		}

		// Cached by the guild server's id; after ten minutes the key is looked up again, so a
		// renamed guild can keep its old name until then.
		if (GuildKeys.TryGetValue(status.GuildId, out (GuildKey Key, DateTime Looked) cached)
			&& DateTime.UtcNow - cached.Looked < GuildKeyLifetime)
		{
			return cached.Key;
		}

		Guid? guildId = await serverContext.GuildServer.GetPersistentGuildIdAsync(status.GuildId).ConfigureAwait(false);
		// An id the guild server doesn't know isn't cached and is asked for again next time.
		if (guildId is not { } persistentId)
		{
			return null;
		}

		string name = await serverContext.GuildServer.GetPersistentGuildNameAsync(persistentId).ConfigureAwait(false) ?? string.Empty;
		GuildKey key = new(persistentId, name);
		GuildKeys[status.GuildId] = (key, DateTime.UtcNow);
		return key;
	}

	/// <summary>Whether the magic effect the player already has is the one that is about to be set.</summary>
	private static bool SameBuff(MagicEffect existing, MagicEffect.ElementWithTarget[] wanted)
	{
		List<MagicEffect.ElementWithTarget> held = existing.PowerUpElements.ToList();
		// Elements are compared in order, so the same elements in another order count as a
		// different buff.
		return held.Count == wanted.Length
			&& held.Zip(wanted).All(p => p.First.Target == p.Second.Target
				&& p.First.Element.AggregateType == p.Second.Element.AggregateType
				&& Math.Abs(p.First.Element.Value - p.Second.Element.Value) < 0.0001f);
	}

	/// <summary>Finds a logged in character on any game server of this process.</summary>
	private static async ValueTask<Player?> FindPlayerAsync(string characterId)
	{
		foreach (IGameContext gameContext in Contexts.Values.Distinct())
		{
			foreach (Player player in await gameContext.GetPlayersAsync().ConfigureAwait(false))
			{
				if (player.SelectedCharacter?.Id.ToString() == characterId && IsCounted(player))
				{
					return player;
				}
			}
		}

		return null;
	}

	private async ValueTask TickPlayerAsync(Player player, GuildEngine engine, DateTime now)
	{
		if (!IsCounted(player) || !TryGetKeys(player, out string characterId, out _))
		{
			return;
		}

		if (player.PlayerState.CurrentState != PlayerState.EnteredWorld)
		{
			// only characters in the world
			return;
		}

		GuildKey? guild = await GuildOfAsync(player).ConfigureAwait(false);
		if (guild is not null)
		{
			// The counter rises once per tick, and ticks run at most once a minute, so it counts
			// ticks in the world while in a guild. With OnlineMinutes 30, the 30th tick gives
			// experience and starts again at 0; a setting of 0 or less gives it on every tick.
			int minutes = _onlineMinutes.AddOrUpdate(characterId, 1, (_, m) => m + 1);
			if (minutes >= Math.Max(1, engine.Configuration.OnlineMinutes))
			{
				_onlineMinutes[characterId] = 0;
				await AddForPlayerAsync(player, GuildXpSource.OnlineTime).ConfigureAwait(false);
			}
		}

		await RefreshBuffAsync(player, guild, now).ConfigureAwait(false);
		// Checking the waiting rewards first skips the delivery when nothing is owed.
		if (engine.Owed(characterId).Count > 0)
		{
			await DeliverAndTellAsync(player).ConfigureAwait(false);
		}
	}

	/// <summary>Gives the guild level's buff to a character, and takes it away when there is none.</summary>
	private async ValueTask RefreshBuffAsync(Player player, GuildKey? guild, DateTime now)
	{
		if (player.Attributes is null)
		{
			return;
		}

		GuildEngine engine = GetEngine();
		GuildLevelDefinition? level = guild is null
			? null
			: engine.BuffOf(engine.Progress(guild.GuildId, now)?.Level ?? 1);
		player.MagicEffectList.TryGetEffect(BuffEffectNumber, out MagicEffect? held);
		if (level is null)
		{
			if (held is not null)
			{
				await held.DisposeAsync().ConfigureAwait(false);
			}
			return;
		}

		MagicEffect.ElementWithTarget[] wanted = BuffElements(level);
		if (held is not null && SameBuff(held, wanted))
		{
			// Renewing the five-minute buff on each tick keeps it on while ticks run; if they
			// stop, it runs out within five minutes.
			held.ResetTimer();
			return;
		}

		if (held is not null)
		{
			// The old effect has the same number, so it is removed before the new one is added.
			await held.DisposeAsync().ConfigureAwait(false);
		}

		await player.MagicEffectList.AddEffectAsync(new MagicEffect(BuffDuration, BuffDefinition, wanted)).ConfigureAwait(false);
	}

	/// <summary>Runs an action for every logged in member of the guild, on all game servers of this process.</summary>
	private async ValueTask ForEachMemberAsync(GuildKey key, Func<Player, Task> action)
	{
		foreach (IGameContext gameContext in Contexts.Values.Distinct())
		{
			IEnumerable<Player> players = await gameContext.GetPlayersAsync().ConfigureAwait(false);
			foreach (Player player in players)
			{
				// GuildOfAsync may ask the guild server for members whose key isn't cached.
				if (!IsCounted(player) || await GuildOfAsync(player).ConfigureAwait(false) is not { } guild || guild.GuildId != key.GuildId)
				{
					continue;
				}

				try
				{
					// A failure for one member is logged and the others are still served.
					await action(player).ConfigureAwait(false);
				}
				catch (Exception exception)
				{
					player.Logger.LogDebug(exception, "Guilds: a member wasn't told.");
				}
			}
		}
	}

	/// <summary>Announces a guild's new level and refreshes its logged in members' buff and state.</summary>
	private async ValueTask LevelUpAsync(IGameContext gameContext, GuildKey key, int level)
	{
		gameContext.LoggerFactory.CreateLogger<GuildsPlugIn>().LogInformation("Guilds: {Guild} reached level {Level}.", key.Name, level);
		bool announce = GetEngine().Configuration.AnnounceInGame;
		DateTime now = DateTime.UtcNow;
		if (CommunityPlugIn.Get(gameContext) is { } community)
		{
			// The community is told whether or not in-game announcements are on.
			await community.GuildLevelUpAsync(gameContext, key.Name, level).ConfigureAwait(false);
		}
		await ForEachMemberAsync(key, async player =>
		{
			if (announce)
			{
				string text = IsVietnamese(player)
					? string.Format(CultureInfo.InvariantCulture, "Bang hội {0} đã lên cấp {1}!", key.Name, level)
					: string.Format(CultureInfo.InvariantCulture, "Your guild {0} reached level {1}!", key.Name, level);
				await player.InvokeViewPlugInAsync<IShowMessagePlugIn>(p => p.ShowMessageAsync(text, MessageType.Blue)).ConfigureAwait(false);
			}

			// the members' buff follows the new level at once instead of waiting for the next tick
			await RefreshBuffAsync(player, key, now).ConfigureAwait(false);
			await SendStateAsync(player, false, new GuildStateEvent("levelup", Level: level, InGame: announce)).ConfigureAwait(false);
		}).ConfigureAwait(false);
	}

	/// <summary>Gives a character the rewards that are waiting for it.</summary>
	/// <returns>How many rewards were given, and how many are still waiting.</returns>
	private async ValueTask<(int Given, int KeptBack)> DeliverAsync(Player player)
	{
		if (!TryGetKeys(player, out string characterId, out _))
		{
			return (0, 0);
		}

		GuildEngine engine = GetEngine();
		List<GuildOwedReward> keep = [];
		int given = 0;
		// TakeOwed hands over all waiting rewards. Each failure is caught, so ReturnOwed below is
		// always reached and puts back what wasn't given.
		foreach (GuildOwedReward reward in engine.TakeOwed(characterId))
		{
			try
			{
				if (await GiveGoodsAsync(player, reward.Reward).ConfigureAwait(false))
				{
					given++;
					player.Logger.LogInformation("Guilds: {Player} got the reward {Reference}.", player, reward.Reference);
				}
				else
				{
					// no room in the inventory; the reward keeps waiting
					keep.Add(reward);
				}
			}
			catch (Exception exception)
			{
				player.Logger.LogWarning(exception, "Guilds: the reward {Reference} of {Player} wasn't given; it waits.", reward.Reference, player);
				keep.Add(reward);
			}
		}

		engine.ReturnOwed(characterId, keep);
		return (given, keep.Count);
	}

	/// <summary>Gives a character the waiting rewards and tells it the result when there was something.</summary>
	private async ValueTask DeliverAndTellAsync(Player player)
	{
		(int given, int keptBack) = await DeliverAsync(player).ConfigureAwait(false);
		if (given > 0 || keptBack > 0)
		{
			await SendStateAsync(player, false, new GuildStateEvent("goods", keptBack > 0 ? "BagFull" : "Ok", Coins: given)).ConfigureAwait(false);
		}
	}

	/// <summary>
	/// Pays the prizes of the finished weeks that weren't paid yet.
	/// </summary>
	private async ValueTask PayWeeksAsync(IGameContext gameContext, DateTime now)
	{
		GuildEngine engine = GetEngine();
		ILogger<GuildsPlugIn> logger = gameContext.LoggerFactory.CreateLogger<GuildsPlugIn>();
		// A week whose payment fails isn't marked paid and is tried again on a later tick.
		foreach (GuildWeekResult week in engine.TakeUnpaidWeeks(now))
		{
			try
			{
				foreach (GuildLadderLine line in week.Lines)
				{
					if (engine.RewardOf(line.Rank, line.Xp) is not { } reward)
					{
						continue;
					}

					// The paid count includes members paid on an earlier attempt.
					line.PaidMembers = await PayGuildAsync(gameContext, engine, week, line, reward).ConfigureAwait(false);
				}
			}
			catch (Exception exception)
			{
				logger.LogWarning(exception, "Guilds: the ladder of the week {Week} wasn't paid yet.", week.Week);
				continue;
			}
			engine.MarkPaid(week);
			logger.LogInformation("Guilds: the guild ladder of the week of {Week} was paid.", week.Week);
			if (CommunityPlugIn.Get(gameContext) is { } community)
			{
				foreach (GuildLadderLine line in week.Lines.OrderBy(l => l.Rank))
				{
					await community.GuildLadderWinnerAsync(gameContext, line.Name, line.Rank, line.Xp).ConfigureAwait(false);
				}
			}
		}
	}

	/// <summary>Pays one guild's members for a week.</summary>
	private async ValueTask<int> PayGuildAsync(IGameContext gameContext, GuildEngine engine, GuildWeekResult week, GuildLadderLine line, GuildLadderReward reward)
	{
		IReadOnlyDictionary<Guid, string> members;
		string? master;
		using (IGuildServerContext guilds = gameContext.PersistenceContextProvider.CreateNewGuildContext())
		{
			members = await guilds.GetMemberNamesAsync(line.GuildId).ConfigureAwait(false);
			(await guilds.GetGuildMasterNamesAsync().ConfigureAwait(false)).TryGetValue(line.GuildId, out master);
		}

		int paid = 0;
		foreach ((Guid memberId, string name) in members)
		{
			// One reference per week, guild and member; it lets a repeated attempt skip those
			// already paid.
			string reference = GuildEngine.LadderReference(week.Week, line.GuildId, memberId);
			if (week.PaidReferences.Contains(reference))
			{
				paid++; // paid before
				continue;
			}

			string? login;
			using (IPlayerContext players = gameContext.PersistenceContextProvider.CreateNewPlayerContext(gameContext.Configuration))
			{
				login = (await players.GetAccountByCharacterNameAsync(name).ConfigureAwait(false))?.LoginName;
			}
			if (login is null)
			{
				// Such a member is neither counted nor noted; once the week is marked paid, nobody
				// tries again.
				continue; // no account found for the character
			}

			CoinGrant? grant = GuildEngine.LadderGrant(week.Week, line, reward, memberId, name, login,
				string.Equals(name, master, StringComparison.Ordinal));
			if (grant is not null)
			{
				await MissionCoinGranter.GrantRewardAsync(gameContext, grant, GrantedBy).ConfigureAwait(false);
			}

			if (reward.ZenPerMember > 0 || reward.Items.Any(i => i.Count > 0))
			{
				// the goods wait until the character is logged in
				engine.AddOwed(memberId.ToString(), new GuildOwedReward
				{
					Reference = reference + ":goods",
					Reason = $"Guild ladder, week of {week.Week}: rank {line.Rank} ({line.Name})",
					Week = week.Week,
					Rank = line.Rank,
					Reward = new MissionReward
					{
						Zen = reward.ZenPerMember,
						Items = reward.Items.Where(i => i.Count > 0).ToList()
					}
				});
			}

			// Noted and saved at once, so if a later member fails and the week is retried, this
			// member isn't paid twice.
			engine.NotePaid(week, reference);
			paid++;
			Save();
			if (await FindPlayerAsync(memberId.ToString()).ConfigureAwait(false) is { } online)
			{
				await SendStateAsync(online, false, new GuildStateEvent("ladder", "Ok", Coins: grant?.Amount ?? 0, Rank: line.Rank, Week: week.Week)).ConfigureAwait(false);
				await DeliverAndTellAsync(online).ConfigureAwait(false);
			}
		}

		return paid;
	}

	/// <summary>Saves the ladder's store when it has changed.</summary>
	private void Save()
	{
		GuildStore store = GetEngine().Store;
		// Calls come from the tick, events and background tasks, so saving is serialised on the
		// store's lock.
		lock (store.Lock)
		{
			store.SaveIfChanged();
		}
	}
}
