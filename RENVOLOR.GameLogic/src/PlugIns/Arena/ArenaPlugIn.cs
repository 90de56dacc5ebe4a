using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.Administration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;
using CharacterClass = RENVOLOR.DataModel.Configuration.CharacterClass;

namespace RENVOLOR.GameLogic.PlugIns.Arena;

/// <summary>
/// The Duel Arena: duels, team fights, a battle royale and guild wars, with the characters
/// raised by class templates.
/// </summary>
[PlugIn]
[Display(Name = nameof(PlugInResources.ArenaPlugIn_Name), Description = nameof(PlugInResources.ArenaPlugIn_Description), ResourceType = typeof(PlugInResources))]
[Guid("8E4C2A71-6B93-4D05-A1F8-3C7E9D2B5A64")]
public sealed class ArenaPlugIn : IFeaturePlugIn, IPlayerStateChangedPlugIn, IPeriodicTaskPlugIn,
	ISupportCustomConfiguration<ArenaConfiguration>, ISupportDefaultCustomConfiguration
{
	/// <summary>
	/// The healing potions are placed in this slot.
	/// </summary>
	private const byte FirstBagSlot = 12;
	/// <summary>
	/// This one lock guards the configuration and the lazy creation of every part.
	/// </summary>
	private readonly object _duelsGate = new();

	/// <summary>
	/// The duel records. Kept for the lifetime of the plug-in so the saved rates survive.
	/// </summary>
	private ArenaDuels? _duels;
	private ArenaTeams? _teams;

	/// <summary>
	/// The attribute systems that already got the template's damage and defense elements,
	/// by reference, so they're only added once.
	/// </summary>
	private static readonly ConditionalWeakTable<object, object> Balanced = new();
	private ArenaRoyale? _royale;
	private ArenaGuildWar? _guildWar;
	private DateTime _nextTeamTickUtc;
	private DateTime _nextPublishUtc;
	private DateTime _nextMatchUtc;
	private DateTime _nextReturnUtc;
	private ArenaConfiguration? _configuration;

	/// <summary>
	/// The configuration. Setting it passes it on to the parts already created.
	/// </summary>
	public ArenaConfiguration? Configuration
	{
		get => _configuration;
		set
		{
			lock (_duelsGate)
			{
				_configuration = value;
				// Parts created later read the configuration when they are built. A null
				// configuration means the defaults.
				var configuration = value ?? new ArenaConfiguration();
				_duels?.UpdateConfiguration(configuration);
				_teams?.UpdateConfiguration(configuration);
				_royale?.UpdateConfiguration(configuration);
				_guildWar?.UpdateConfiguration(configuration);
			}
		}
	}

	public ArenaDuels Duels
	{
		get
		{
			lock (_duelsGate)
			{
				var configuration = Configuration ?? new ArenaConfiguration();
				// The file name is read only here. A later configuration reaches the duels through
				// UpdateConfiguration and doesn't change the file.
				return _duels ??= new ArenaDuels(configuration.FileName, configuration);
			}
		}
	}

	/// <summary>
	/// The team fights, if any is going on.
	/// </summary>
	public ArenaTeams Teams
	{
		get
		{
			lock (_duelsGate)
			{
				// MapBusy is evaluated each time it is asked, not when the teams are created.
				return _teams ??= new ArenaTeams(Configuration ?? new ArenaConfiguration())
				{
					// The map is taken while a guild war runs.
					MapBusy = () => GuildWar.Busy
				};
			}
		}
	}

	/// <summary>
	/// The battle royale, if any is going on.
	/// </summary>
	public ArenaRoyale Royale
	{
		get
		{
			lock (_duelsGate)
			{
				return _royale ??= new ArenaRoyale(Configuration ?? new ArenaConfiguration());
			}
		}
	}

	/// <summary>
	/// The guild war, if any is going on, or sharing the season results of the duels.
	/// </summary>
	public ArenaGuildWar GuildWar
	{
		get
		{
			lock (_duelsGate)
			{
				// Duels takes the same lock again. This works because Monitor locks are re-entrant
				// on the same thread. The guild war shares the duels' store.
				return _guildWar ??= new ArenaGuildWar(Configuration ?? new ArenaConfiguration(), Duels.Store);
			}
		}
	}

	public static ArenaPlugIn? Get(IGameContext gameContext)
	{
		// A null context gives null.
		return gameContext?.FeaturePlugIns.GetPlugIn<ArenaPlugIn>();
	}

	/// <summary>
	/// Whether a player is in a team fight, fighting in the royale, or in the guild war.
	/// </summary>
	public bool IsInBattle(Player player) => Teams.SideOf(player) != 0 || Royale.IsFighter(player) || GuildWar.SideOf(player) != 0;

	public object CreateDefaultConfig() => new ArenaConfiguration();

	public async ValueTask ExecuteTaskAsync(GameContext gameContext)
	{
		// Off-switch: nothing runs while the arena is inactive.
		if (!ArenaRules.Active)
		{
			return;
		}

		var now = DateTime.UtcNow;
		var logger = gameContext.LoggerFactory.CreateLogger<ArenaPlugIn>();
		if (now >= _nextMatchUtc)
		{
			// Each next time is moved forward before the await, so a failing step waits for its
			// interval instead of running again at once.
			_nextMatchUtc = now.AddSeconds(2);
			await Duels.MatchAsync(logger).ConfigureAwait(false);
		}

		if (now >= _nextTeamTickUtc)
		{
			_nextTeamTickUtc = now.AddSeconds(1);
			// The order matters: each later part receives the parts ticked before it.
			await Teams.TickAsync(gameContext, Duels, logger).ConfigureAwait(false);
			await Royale.TickAsync(gameContext, Teams, Duels, logger).ConfigureAwait(false);
			await GuildWar.TickAsync(gameContext, Teams, Royale, Duels, logger).ConfigureAwait(false);
		}

		// The schedule goes out to the home servers so everybody in a sharing world can
		// announce the events; a world sharing nothing does nothing here.
		if (now >= _nextPublishUtc && ArenaShared.Current is { } shared)
		{
			_nextPublishUtc = now.AddMinutes(1);
			var configuration = Configuration ?? new ArenaConfiguration();
			try
			{
				// The royale has no day list, so it passes an empty string.
				shared.PublishSchedule("royale", string.Empty, configuration.RoyaleTimes, Royale.NextStartUtc);
				shared.PublishSchedule("guildwar", configuration.GuildWarDays, configuration.GuildWarTimes,
					GuildWar.NextStartUtc);
			}
			catch (Exception exception)
			{
				// The shared services keep serving with the last schedule they had.
				logger.LogWarning(exception, "Arena: the schedule couldn't be published for the home servers.");
			}
		}

		// Players who are in no fight and outside the arena map are sent to the home gate.
		if (now >= _nextReturnUtc)
		{
			_nextReturnUtc = now.AddSeconds(5);
			var configuration = Configuration ?? new ArenaConfiguration();
			var gate = configuration.HomeGate(gameContext.Configuration);
			if (gate == null)
			{
				// This return ends the whole run, which is fine only while this is the last step.
				// A step added after it would be skipped whenever no gate is configured.
				return;
			}

			var players = await gameContext.GetPlayersAsync().ConfigureAwait(false);
			foreach (var occupant in players)
			{
				// Players who aren't in the world, are dueling, dead or teleporting, or are still
				// in a fight are left where they are.
				if (occupant.PlayerState.CurrentState != PlayerState.EnteredWorld
					|| occupant.DuelRoom != null
					|| !occupant.IsAlive
					|| Teams.SideOf(occupant) != 0
					|| Royale.IsAlive(occupant)
					|| GuildWar.SideOf(occupant) != 0
					|| occupant.IsTeleporting)
				{
					continue;
				}

				var map = occupant.CurrentMap;
				// A player with no current map is skipped.
				if (map != null && map.MapId != configuration.MapNumber)
				{
					await occupant.WarpToAsync(gate).ConfigureAwait(false);
				}
			}
		}
	}

	/// <summary>
	/// Lets the next periodic run match the waiting duelists right away.
	/// </summary>
	public void ForceStart()
	{
		// MinValue makes the next run's time check pass.
		_nextMatchUtc = DateTime.MinValue;
	}

	/// <summary>
	/// The damage and defense of the class templates are folded in right while the players
	/// enter the world, and everybody starts at full.
	/// </summary>
	public ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
	{
		if (!ArenaRules.Active || currentState != PlayerState.EnteredWorld ||
			player.Attributes is not { } arenaAttributes)
		{
			return ValueTask.CompletedTask;
		}

		var arenaClass = player.SelectedCharacter?.CharacterClass;
		var arenaTemplate = arenaClass == null ? null : TemplateOf(arenaClass.Number);
		// TryAdd succeeds only the first time for a given attribute system, so entering the world
		// again doesn't stack the multipliers.
		if (arenaTemplate != null && (arenaTemplate.DamagePercent != 100 || arenaTemplate.DefensePercent != 100) &&
			Balanced.TryAdd(arenaAttributes, arenaAttributes))
		{
			if (arenaTemplate.DamagePercent != 100)
			{
				// DamagePercent 150 gives ×1.5 damage. The clamp keeps the factor between 0.1 and
				// 5.
				arenaAttributes.AddElement(new ConstantElement(
					System.Math.Clamp(arenaTemplate.DamagePercent, 10, 500) / 100f, AggregateType.Multiplied),
					Stats.AttackDamageIncrease);
			}

			if (arenaTemplate.DefensePercent != 100)
			{
				// DefensePercent 200 gives 100/200, or ×0.5. The clamp keeps the divisor at 10 or
				// more, so it is never zero.
				arenaAttributes.AddElement(new ConstantElement(
					100f / System.Math.Clamp(arenaTemplate.DefensePercent, 10, 500), AggregateType.Multiplied),
					Stats.DamageReceiveDecrement);
			}
		}

		// Everyone enters the arena at full.
		arenaAttributes[Stats.CurrentHealth] = arenaAttributes[Stats.MaximumHealth];
		arenaAttributes[Stats.CurrentMana] = arenaAttributes[Stats.MaximumMana];
		arenaAttributes[Stats.CurrentShield] = arenaAttributes[Stats.MaximumShield];
		arenaAttributes[Stats.CurrentAbility] = arenaAttributes[Stats.MaximumAbility];
		return ValueTask.CompletedTask;
	}

	public ArenaClassTemplate? TemplateOf(int classNumber)
	{
		// Classes share a template by number / 4, so classes 0 to 3 use family 0 and classes 4 to
		// 7 use family 1. The first matching template wins.
		return (Configuration ?? new ArenaConfiguration()).Templates.FirstOrDefault(t =>
			t.ClassFamily == classNumber / 4);
	}

	/// <summary>
	/// Raises a character to the template: level, stats, inventory and gold, and places it at
	/// the home gate. The free level-up points are cleared.
	/// </summary>
	public async ValueTask ApplyTemplateAsync(Player player, Character character)
	{
		if (!ArenaRules.Active || character.CharacterClass is not { } characterClass ||
			TemplateOf(characterClass.Number) is not { } template)
		{
			return;
		}

		var configuration = Configuration ?? new ArenaConfiguration();
		var gameConfiguration = player.GameContext.Configuration;
		// The template level is kept within 1 and the server's maximum level.
		var level = Math.Clamp(template.Level, 1, gameConfiguration.MaximumLevel);
		SetStat(character, Stats.Level, level);
		SetStat(character, Stats.BaseStrength, template.Strength);
		SetStat(character, Stats.BaseAgility, template.Agility);
		SetStat(character, Stats.BaseVitality, template.Vitality);
		SetStat(character, Stats.BaseEnergy, template.Energy);
		SetStat(character, Stats.BaseLeadership, template.Leadership);
		character.LevelUpPoints = 0;
		var table = player.GameContext.ExperienceTable;
		// Experience is set to the table entry for the level. A level beyond the table keeps the
		// old experience.
		character.Experience = level < table.Length ? table[level] : character.Experience;

		// The same kit for everybody: the old items and the gold go, the template's items come in.
		if (character.Inventory is { } inventoryItems)
		{
			// The items are copied to a list first, because removing items from the collection
			// while looping over it would throw.
			foreach (var worn in inventoryItems.Items.ToList())
			{
				inventoryItems.Items.Remove(worn);
				await player.PersistenceContext.DeleteAsync(worn).ConfigureAwait(false);
			}

			inventoryItems.Money = 0;
			foreach (var entry in template.Items)
			{
				AddItem(player, inventoryItems, gameConfiguration, entry);
			}

			if (configuration.HealingPotions > 0)
			{
				// The potion count is stored as the item's durability.
				AddItem(player, inventoryItems, gameConfiguration,
					new ArenaTemplateItem { Slot = FirstBagSlot, Group = 14, Number = 3,
						Durability = configuration.HealingPotions });
			}
		}

		var homeGate = configuration.HomeGate(gameConfiguration);
		if (homeGate?.Map is { } homeMap)
		{
			character.CurrentMap = homeMap;
			character.PositionX = (byte)Rand.NextInt(homeGate.X1, homeGate.X2 + 1);
			character.PositionY = (byte)Rand.NextInt(homeGate.Y1, homeGate.Y2 + 1);
		}

		player.Logger.LogInformation("Arena: {Name} plays the {Template} arena character (level {Level}).",
			character.Name, template.Name, level);
	}

	private static void SetStat(Character character, AttributeDefinition definition, int value)
	{
		// A stat the character doesn't have is left out; it isn't created.
		if (character.Attributes.FirstOrDefault(a => a.Definition?.Id == definition.Id) is { } stat)
		{
			stat.Value = value;
		}
	}

	private void AddItem(Player player, ItemStorage inventory, GameConfiguration gameConfiguration,
		ArenaTemplateItem entry)
	{
		var definition = gameConfiguration.Items.FirstOrDefault(d => d.Group == entry.Group && d.Number == entry.Number);
		if (definition == null)
		{
			player.Logger.LogWarning("Arena: the template item {Group} {Number} doesn't exist; it's left out.",
				entry.Group, entry.Number);
			return;
		}

		// The item level is capped at the item's own maximum.
		var level = System.Math.Min(entry.Level, definition.MaximumItemLevel);
		var specification = new ItemSpecification(entry.Group, entry.Number, level,
			entry.Skill, entry.Luck, entry.OptionLevel, entry.ExcellentOptions, 0, 1);
		// The fallback keeps the level but drops luck and all options.
		if (!GameMasterItemFactory.IsValid(definition, specification))
		{
			// An invalid combination falls back to the plain item, keeping its skill if it has one.
			specification = new ItemSpecification(entry.Group, entry.Number, level,
				entry.Skill && definition.Skill != null, false, 0, 0, 0, 1);
		}

		var temporary = GameMasterItemFactory.CreateItem(definition, specification);
		// A durability of zero or less keeps whatever the factory gave the item.
		if (entry.Durability > 0)
		{
			temporary.Durability = entry.Durability;
		}

		var item = temporary.MakePersistent(player.PersistenceContext);
		item.ItemSlot = entry.Slot;
		inventory.Items.Add(item);
	}
}
