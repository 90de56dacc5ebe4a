using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

using Microsoft.Extensions.Logging;

using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.CastleSiege;
using RENVOLOR.GameLogic.MiniGames;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.PlugIns.WorldBosses;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.GameLogic.Views.Inventory;

#nullable enable

namespace RENVOLOR.GameLogic.PlugIns.Guilds;

/// <summary>
/// The guild ladder: what a character does for its guild adds experience to the guild, which raises the guild's level.
/// Each level gives the guild's members a buff (more experience, more money, a little defence).
/// The best guilds of a finished week are paid out, and goods for members who aren't logged in wait until they are.
/// </summary>
/// <remarks>
/// The ladder's state is kept in the <see cref="GuildStore"/> file. The periodic tick refreshes the buffs of
/// the logged in characters, counts their online time, and on the game server with the lowest number pays the
/// finished weeks and takes the guild experience kept by the Arena.
/// </remarks>
[PlugIn]
[Display(Name = "GuildsPlugIn_Name", Description = "GuildsPlugIn_Description", ResourceType = typeof(Properties.PlugInResources))]
[Guid("6B4E2D91-3A7C-4F18-9E05-C2D8B1A7F463")]
public partial class GuildsPlugIn : IPeriodicTaskPlugIn, IAttackableGotKilledPlugIn, IMiniGameEndedPlugIn, ICastleSiegeStateChangedPlugIn, IPlayerStateChangedPlugIn, ISupportCustomConfiguration<GuildsConfiguration>, ISupportDefaultCustomConfiguration
{
	/// <summary>What the prize <see cref="CoinGrant"/> is marked as.</summary>
	public const string GrantedBy = "RENVOLOR guild ladder";

	/// <summary>The plug in's own magic effect number.</summary>
	public const short BuffEffectNumber = 240;

	/// <summary>A character's online minutes since it last got experience for its online time.</summary>
	private readonly ConcurrentDictionary<string, int> _onlineMinutes = new(StringComparer.Ordinal);

	/// <summary>When the next tick is due.</summary>
	private DateTime _nextTickUtc = DateTime.UtcNow + TimeSpan.FromSeconds(20);

	/// <summary>
	/// Set to 1 while a tick runs, so a tick that is due while another is still running is skipped
	/// rather than overlapping it.
	/// </summary>
	private int _running;
	private (GuildsConfiguration Configuration, GuildEngine Engine)? _engine;

	public GuildsConfiguration? Configuration
	{
		get;
		set;
	}

	/// <summary>Finds this plug in on the server.</summary>
	public static GuildsPlugIn? Get(IGameContext gameContext)
		=> gameContext.PlugInManager.GetActivePlugInsOf<IPlayerStateChangedPlugIn>().OfType<GuildsPlugIn>().FirstOrDefault();

	/// <summary>The magic effect elements of a guild level.</summary>
	public static MagicEffect.ElementWithTarget[] BuffElements(GuildLevelDefinition level)
	{
		var elements = new List<MagicEffect.ElementWithTarget>();
		if (level.ExperiencePercent > 0)
		{
			// the share of experience
			elements.Add(new MagicEffect.ElementWithTarget(
				new ConstantElement((float) (level.ExperiencePercent / 100d), AggregateType.AddRaw),
				Stats.BonusExperienceRate));
		}
		if (level.ZenPercent > 0)
		{
			// the money dropped by monsters
			elements.Add(new MagicEffect.ElementWithTarget(
				new ConstantElement((float) (1d + level.ZenPercent / 100d), AggregateType.Multiplicate),
				Stats.MoneyAmountRate));
		}
		if (level.Defense > 0)
		{
			// a little defence
			elements.Add(new MagicEffect.ElementWithTarget(new ConstantElement(level.Defense, AggregateType.AddFinal), Stats.DefenseFinal));
		}

		return elements.ToArray();
	}

	public object? CreateDefaultConfig()
		=> new GuildsConfiguration();

	/// <summary>The engine that belongs to this plug in's configuration; created anew when the configuration changes.</summary>
	public GuildEngine GetEngine()
	{
		// A missing configuration is replaced by a default one and stored, so later calls compare
		// against the same object.
		GuildsConfiguration config = Configuration ??= new GuildsConfiguration();
		// The engine is kept only while the configuration is the very same object. Changing fields
		// of that object keeps the engine; assigning a new object builds a new engine and opens
		// its store again.
		if (_engine is (var configuration, var engine) && ReferenceEquals(configuration, config))
		{
			return engine;
		}

		engine = new GuildEngine(config, GuildStore.Open(config.FileName));
		_engine = (config, engine);
		return engine;
	}

	/// <summary>
	/// Sends the guild state to the player, together with what just happened (claim, prize, level and so on);
	/// `requested` tells whether the player asked for it.
	/// </summary>
	public async ValueTask SendStateAsync(Player player, bool requested, GuildStateEvent? stateEvent = null)
	{
		if (!TryGetKeys(player, out string characterId, out _))
		{
			return;
		}

		GuildKey? guild = await GuildOfAsync(player).ConfigureAwait(false);
		string json = GuildStateWriter.WriteState(GetEngine(), guild, characterId, player.SelectedCharacter.Name, DateTime.UtcNow, stateEvent);
		await player.InvokeViewPlugInAsync<IRenvolorGuildsViewPlugIn>(p => p.ShowGuildsAsync(json, requested)).ConfigureAwait(false);
	}

	/// <summary>Gives the player what is waiting for the character and sends the result.</summary>
	public async ValueTask ClaimAsync(Player player)
	{
		(int given, int keptBack) = await DeliverAsync(player).ConfigureAwait(false);
		Save();
		// "BagFull" wins whenever anything was kept back, even if other rewards were given.
		await SendStateAsync(player, true, new GuildStateEvent("claim", keptBack > 0 ? "BagFull" : given > 0 ? "Ok" : "Nothing")).ConfigureAwait(false);
	}

	/// <summary>Records what a character did for its guild and raises the guild's level when it is reached.</summary>
	/// <param name="times">How many times the source counts.</param>
	public async ValueTask AddForPlayerAsync(Player player, GuildXpSource source, double times = 1)
	{
		// Bots, template players and offline players never earn guild experience.
		if (!IsCounted(player) || !TryGetKeys(player, out string characterId, out _))
		{
			return;
		}

		GuildEngine engine = GetEngine();
		int xp = engine.XpFor(source, times);
		if (xp <= 0)
		{
			return;
		}

		GuildKey? guild = await GuildOfAsync(player).ConfigureAwait(false);
		if (guild is null)
		{
			return;
		}

		GuildXpResult result = engine.AddXp(guild.GuildId, guild.Name, characterId, player.SelectedCharacter.Name, source, xp, DateTime.UtcNow);
		// The race gets the amount the engine granted, which need not equal the xp asked for.
		TopRaces.TopRacesPlugIn.Get(player.GameContext)?.GuildPointsEarned(guild.GuildId, guild.Name, result.Granted);
		if (result.LeveledUp)
		{
			await LevelUpAsync(player.GameContext, guild, result.NewLevel).ConfigureAwait(false);
		}
	}

	/// <summary>Records the experience of a killed world boss for the guilds of those who damaged it.</summary>
	/// <remarks>
	/// Each character that did damage gets the kill experience and its share of the damage experience
	/// for its guild; the character doesn't need to be logged in.
	/// </remarks>
	public async ValueTask WorldBossKilledAsync(IGameContext gameContext, WorldBossKillRecord record)
	{
		if (!record.Killed)
		{
			return;
		}

		GuildEngine engine = GetEngine();
		ILogger<GuildsPlugIn> logger = gameContext.LoggerFactory.CreateLogger<GuildsPlugIn>();
		// Only characters that did damage count.
		foreach (WorldBossKillLine line in record.Lines.Where(l => l.Damage > 0))
		{
			// Every damaging character gets the full kill experience plus the damage experience
			// scaled by its share.
			int xp = engine.XpFor(GuildXpSource.WorldBossKill, 1) + engine.XpFor(GuildXpSource.WorldBossDamage, line.Share);
			if (xp <= 0)
			{
				continue;
			}

			// Each character is handled on its own, so one failed lookup doesn't stop the others.
			try
			{
				using IGuildServerContext guilds = gameContext.PersistenceContextProvider.CreateNewGuildContext();
				GuildMembership? membership = await guilds.GetGuildMembershipAsync(line.Name).ConfigureAwait(false);
				if (membership is null)
				{
					continue;
				}

				IReadOnlyDictionary<Guid, string> names = await guilds.GetPersistentGuildNamesAsync([membership.GuildId]).ConfigureAwait(false);
				names.TryGetValue(membership.GuildId, out string? name);
				// A guild whose name isn't found is keyed with an empty name.
				GuildKey key = new(membership.GuildId, name ?? string.Empty);
				GuildXpResult result = engine.AddXp(key.GuildId, name, membership.CharacterId.ToString(), line.Name, GuildXpSource.WorldBossKill, xp, DateTime.UtcNow);
				TopRaces.TopRacesPlugIn.Get(gameContext)?.GuildPointsEarned(key.GuildId, name, result.Granted);
				if (result.LeveledUp)
				{
					await LevelUpAsync(gameContext, key, result.NewLevel).ConfigureAwait(false);
				}
			}
			catch (Exception exception)
			{
				logger.LogWarning(exception, "Guilds: the world boss experience of {Name} wasn't added.", line.Name);
			}
		}

		// Saved once for all characters instead of after each one.
		Save();
	}

	/// <summary>
	/// The periodic tick: the buff and online time of those logged in, their waiting goods,
	/// and on the server with the lowest number the prizes of finished weeks and the Arena's guild experience.
	/// </summary>
	public async ValueTask ExecuteTaskAsync(GameContext gameContext)
	{
		DateTime now = DateTime.UtcNow;
		byte serverId = ServerIdOf(gameContext);
		// Registered before the time check, so every game server is known when the lowest number
		// is chosen.
		Contexts[serverId] = gameContext;
		// The due time is checked first, so a tick that isn't due doesn't take the running flag.
		if (now < _nextTickUtc || Interlocked.Exchange(ref _running, 1) == 1)
		{
			return;
		}

		try
		{
			// The next due time is set before the work, so a slow tick still waits a full
			// interval.
			_nextTickUtc = now + TickInterval;
			GuildEngine engine = GetEngine();
			foreach (Player player in await gameContext.GetPlayersAsync().ConfigureAwait(false))
			{
				try
				{
					await TickPlayerAsync(player, engine, now).ConfigureAwait(false);
				}
				catch (Exception exception)
				{
					player.Logger.LogDebug(exception, "Guilds: the tick of {Player} failed.", player);
				}
			}

			// pay-outs happen once only, on the server with the lowest number
			if (serverId == Contexts.Keys.Min())
			{
				await PayWeeksAsync(gameContext, now).ConfigureAwait(false);
				TakeArenaGuildXp(engine, now, gameContext.LoggerFactory.CreateLogger<GuildsPlugIn>());
			}

			Save();
		}
		catch (Exception exception)
		{
			gameContext.LoggerFactory.CreateLogger<GuildsPlugIn>().LogError(exception, "Guilds: the tick failed.");
		}
		finally
		{
			// Cleared in finally, so a failed tick doesn't block all later ones.
			Interlocked.Exchange(ref _running, 0);
		}
	}

	public void ForceStart()
		=> _nextTickUtc = DateTime.UtcNow;

	/// <summary>Takes the guild experience the Arena keeps for the guilds and adds it to the ladder.</summary>
	/// <remarks>
	/// Nothing is taken on a secondary instance or when there is no <see cref="ArenaShared.Current"/>;
	/// the experience then stays where it is. A failure is logged and the next tick tries again.
	/// </remarks>
	internal void TakeArenaGuildXp(GuildEngine engine, DateTime nowUtc, ILogger logger)
	{
		if (RenvolorSeasonInstance.IsSecondary || ArenaShared.Current is not { } shared)
		{
			return;
		}

		try
		{
			foreach ((string reference, Guid guildId, string? name, int xp, string reason) in shared.ClaimGuildXp(50))
			{
				// Arena experience is booked as castle siege experience with no character behind
				// it.
				GuildXpResult result = engine.AddXp(guildId, name, null, null, GuildXpSource.CastleSiege, xp, nowUtc);
				logger.LogInformation("Guilds: {Guild} got {Xp} guild experience from the Arena ({Reason}, {Reference}).", name, result.Granted, reason, reference);
			}
		}
		catch (Exception exception)
		{
			logger.LogWarning(exception, "Guilds: the Arena's guild experience couldn't be taken now; the next tick tries again.");
		}
	}

	/// <summary>Gives the killer's guild experience for a killed monster.</summary>
	/// <remarks>
	/// Summoned monsters and objects that aren't monsters don't count. A kill by a surrogate or a summon
	/// counts for the player who owns it.
	/// </remarks>
	public async ValueTask AttackableGotKilledAsync(IAttackable killed, IAttacker killer)
	{
		// Summoned monsters and objects other than monsters give nothing.
		if (killed is not Monster monster || monster.SummonedBy is not null || monster.Definition.ObjectKind != NpcObjectKind.Monster)
		{
			return;
		}

		// the owner of a surrogate or summon gets the kill
		if (killer is not Player player)
		{
			player = (killer as IPlayerSurrogate)?.Owner
				?? (killer as Monster)?.SummonedBy!;
		}

		// Reached when the killer is neither a player, a surrogate with an owner, nor a summon.
		if (player is null)
		{
			return;
		}

		await AddForPlayerAsync(player, GuildXpSource.MonsterKill).ConfigureAwait(false);
	}

	/// <summary>
	/// Gives guild experience to those who finished a mini game, and more to its winner.
	/// </summary>
	public async ValueTask MiniGameEndedAsync(MiniGameContext miniGame, Player? winner, IReadOnlyCollection<Player> finishers)
	{
		MiniGameType type = miniGame.Definition.Type;
		// Only these three mini games count.
		if (type is not (MiniGameType.DevilSquare or MiniGameType.BloodCastle or MiniGameType.ChaosCastle))
		{
			return;
		}

		foreach (Player player in finishers)
		{
			// A winner who also finished gets both the finish and the win experience.
			await AddForPlayerAsync(player, GuildXpSource.EventFinish).ConfigureAwait(false);
		}

		if (winner is not null)
		{
			await AddForPlayerAsync(winner, GuildXpSource.EventWin).ConfigureAwait(false);
		}

		// AddForPlayerAsync doesn't save, so this saves the whole mini game at once.
		Save();
	}

	/// <summary>Records the castle siege for the guild that holds the castle when the siege ends.</summary>
	public async ValueTask CastleSiegeStateChangedAsync(IGameContext gameContext, CastleSiegeContext castleSiege, CastleSiegeState previousState)
	{
		// Only the end of an ongoing siege counts, and only when a guild holds the castle.
		if (previousState != CastleSiegeState.Ongoing || castleSiege.SiegeData?.OwnerGuildId is not { } guildId)
		{
			return;
		}

		// When the name can't be read, the siege is still recorded, with no name.
		string? name = null;
		// the name of the guild as the characters know it
		try
		{
			using IGuildServerContext context = gameContext.PersistenceContextProvider.CreateNewGuildContext();
			(await context.GetPersistentGuildNamesAsync([guildId]).ConfigureAwait(false)).TryGetValue(guildId, out name);
		}
		catch (Exception exception)
		{
			gameContext.LoggerFactory.CreateLogger<GuildsPlugIn>().LogWarning(exception, "Guilds: the name of the castle siege winner wasn't read.");
		}

		GuildKey key = new(guildId, name ?? string.Empty);
		GuildXpResult result = GetEngine().RecordCastleSiege(guildId, name, DateTime.UtcNow);
		TopRaces.TopRacesPlugIn.Get(gameContext)?.GuildPointsEarned(guildId, name, result.Granted);
		Save();
		// Members get the siege state before any level-up announcement.
		await ForEachMemberAsync(key, player => SendStateAsync(player, false, new GuildStateEvent("siege")).AsTask()).ConfigureAwait(false);
		if (result.LeveledUp)
		{
			await LevelUpAsync(gameContext, key, result.NewLevel).ConfigureAwait(false);
		}
	}

	/// <summary>A character entering the world gets the guild buff and what is waiting for it.</summary>
	public ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
	{
		// Only entering the world from character selection, so other state changes don't hand out
		// the buff again.
		if (currentState != PlayerState.EnteredWorld || previousState != PlayerState.CharacterSelection || !IsCounted(player))
		{
			return ValueTask.CompletedTask;
		}

		// Runs in the background so the state change isn't held up; failures are caught inside
		// because nothing awaits this task.
		_ = Task.Run(async () =>
		{
			try
			{
				GuildKey? guild = await GuildOfAsync(player).ConfigureAwait(false);
				await RefreshBuffAsync(player, guild, DateTime.UtcNow).ConfigureAwait(false);
				await DeliverAndTellAsync(player).ConfigureAwait(false);
				Save();
			}
			catch (Exception exception)
			{
				player.Logger.LogWarning(exception, "Guilds: the guild buff or the waiting rewards of {Player} weren't given.", player);
			}
		});
		return ValueTask.CompletedTask;
	}

	/// <summary>Gives a reward (money and items) to a player.</summary>
	/// <remarks>
	/// All or nothing: when an item doesn't fit in the inventory or the money can't be added,
	/// the items already added are taken back and <c>false</c> is returned.
	/// </remarks>
	internal static async ValueTask<bool> GiveGoodsAsync(Player player, MissionReward reward)
	{
		IInventoryStorage? inventory = player.Inventory;
		if (inventory is null)
		{
			return false;
		}

		List<Item> added = [];
		// Entries with a count of zero or less are ignored.
		foreach (MissionItemReward entry in reward.Items.Where(i => i.Count > 0))
		{
			ItemDefinition? definition = player.GameContext.Configuration.Items.FirstOrDefault(d => d.Group == entry.Group && d.Number == entry.Number);
			if (definition is null)
			{
				// An unknown item is left out and the rest is still given, so the call can return
				// true without it.
				player.Logger.LogWarning("Guilds: the reward item {Group} {Number} doesn't exist; it's left out.", entry.Group, entry.Number);
				continue;
			}

			for (int i = 0; i < entry.Count; i++)
			{
				Item item = player.PersistenceContext.CreateNew<Item>();
				item.Definition = definition;
				// The level is capped at the item's maximum, e.g. 15 becomes 11 when the maximum
				// is 11.
				item.Level = Math.Min(entry.Level, definition.MaximumItemLevel);
				item.Durability = item.GetMaximumDurabilityOfOnePiece();
				if (!await inventory.AddItemAsync(item).ConfigureAwait(false))
				{
					// The item that didn't fit isn't in the added list yet, so it is deleted here
					// on its own.
					await player.PersistenceContext.DeleteAsync(item).ConfigureAwait(false);
					await TakeBackAsync().ConfigureAwait(false);
					return false;
				}
				added.Add(item);
			}
		}

		// Money comes after the items so that a failure to add it can still take every item back.
		if (reward.Zen > 0 && !player.TryAddMoney(reward.Zen))
		{
			await TakeBackAsync().ConfigureAwait(false);
			return false;
		}

		// The client is told about items and money only once the whole reward went through.
		foreach (Item item in added)
		{
			await player.InvokeViewPlugInAsync<IItemAppearPlugIn>(p => p.ItemAppearAsync(item)).ConfigureAwait(false);
		}
		if (reward.Zen > 0)
		{
			await player.InvokeViewPlugInAsync<IUpdateMoneyPlugIn>(p => p.UpdateMoneyAsync()).ConfigureAwait(false);
		}

		return true;

		async ValueTask TakeBackAsync()
		{
			foreach (Item back in added)
			{
				await inventory.RemoveItemAsync(back).ConfigureAwait(false);
				await player.PersistenceContext.DeleteAsync(back).ConfigureAwait(false);
			}
		}
	}
}
