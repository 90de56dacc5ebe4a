using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.Guilds;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Guilds: the per-source XP, the level ladder and how the weekly ladder rewards work.
///
/// A row is kept until it is saved, so a number being half entered does not throw the
/// whole page away; cleaning it up belongs to <see cref="Apply"/> and is testable on its
/// own. The ladder is shown as far as the live store goes, so an administrator sees the
/// week on the way as well as what last week paid out.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/guilds-levels-ladder")]
public partial class GuildsLevelsLadder : ComponentBase
{
	[Inject] private IPersistenceContextProvider PersistenceContextProvider { get; set; } = default!;
	[Inject] private PluginWriteOperations PluginOperations { get; set; } = default!;
	[Inject] private IToastService ToastService { get; set; } = default!;
	[Inject] private ILogger<GuildsLevelsLadder> Logger { get; set; } = default!;

  private GuildsConfiguration? _configuration;
	private GuildEngine? _engine;
	private readonly List<GuildLevelDefinition> _levels = new();
	private readonly List<RewardRow> _rewards = new();
	private readonly List<string> _errors = new();
	private bool _isActive, _isLoading = true, _isSaving;

	/// <summary>
	/// Puts the form's levels and rewards back into a configuration, throwing the rubbish
	/// away: every rank is its own row, so a number being half entered must not sink the
	/// page
	/// </summary>
	/// <returns>
	/// What is wrong with it, in words that can be shown; an empty list is a valid
	/// configuration
	/// </returns>
	internal static List<string> Apply(GuildsConfiguration configuration, IReadOnlyList<GuildLevelDefinition> levels, IReadOnlyList<(GuildLadderReward Reward, string Items)> rewards)
	{
		// The configuration and the row objects are normalised in place even when errors are
		// returned. The caller persists only when the list comes back empty.
		var errors = new List<string>();

		// This is a new sorted list, but it holds the same row objects, so the clamps below also
		// change what the form shows.
		var kept = levels.OrderBy(l => l.Level).ToList();
		var seen = new HashSet<int>();
		foreach (var level in kept)
		{
			// A duplicate level is reported, not dropped, and stays in the saved list.
			if (!seen.Add(level.Level))
				errors.Add(string.Format(Resources.GuildsErrorDuplicateLevel, level.Level));
			level.Xp = Math.Max(0L, level.Xp);
			level.ExperiencePercent = Math.Clamp(level.ExperiencePercent, 0, 1000);
			level.ZenPercent = Math.Clamp(level.ZenPercent, 0, 1000);
			level.Defense = Math.Clamp(level.Defense, 0, 100000);
		}

		// The ladder must start at level 1 with 0 XP, and each next level needs both a higher
		// number and strictly more XP. For example, 1/0, 2/100, 3/150 passes, but 1/0, 2/100,
		// 3/100 fails.
		if (kept.Count == 0 || kept[0].Level != 1 || kept[0].Xp != 0
			|| !kept.Zip(kept.Skip(1), (a, b) => (a, b)).All(p => p.b.Level > p.a.Level && p.b.Xp > p.a.Xp))
			errors.Add(Resources.GuildsErrorLevels);
		configuration.Levels = kept;

		var taken = new HashSet<int>();
		foreach (var (reward, text) in rewards)
		{
			// A "to" below "from" is read as a single rank, so 5-3 becomes 5-5.
			reward.RankTo = Math.Max(reward.RankTo, reward.RankFrom);
			// Each rank from 1 to 100 may belong to only one row, so 1-3 and 3-5 collide on rank
			// 3. The range is cut at 100 and never goes below zero, so a row starting above 100
			// enumerates nothing.
			if (reward.RankFrom < 1 || reward.RankTo > 100
				|| Enumerable.Range(reward.RankFrom, Math.Max(0, Math.Min(reward.RankTo, 100) - reward.RankFrom + 1))
					.Any(r => !taken.Add(r)))
				errors.Add(string.Format(Resources.GuildsErrorRanks, reward.RankFrom, reward.RankTo));
			if (MissionConfigurationText.TryParseItems(text, out var items))
				reward.Items = items;
			else
				errors.Add(string.Format(Resources.MissionsErrorItems, $"{reward.RankFrom}-{reward.RankTo}"));
			reward.CoinsPerMember = Math.Max(0, reward.CoinsPerMember);
			reward.MasterBonusCoins = Math.Max(0, reward.MasterBonusCoins);
			reward.ZenPerMember = Math.Max(0, reward.ZenPerMember);
		}
		configuration.LadderRewards = rewards.Select(r => r.Reward).OrderBy(r => r.RankFrom).ToList();
		configuration.DailyCapPerMember = Math.Max(0, configuration.DailyCapPerMember);
		// The value is kept between 1 minute and one day (1440 minutes).
		configuration.OnlineMinutes = Math.Clamp(configuration.OnlineMinutes, 1, 24 * 60);
		configuration.CastleSiegeLadderBonus = Math.Max(0, configuration.CastleSiegeLadderBonus);
		configuration.LadderMinimumXp = Math.Max(0, configuration.LadderMinimumXp);
		foreach (GuildXpSource source in Enum.GetValues(typeof(GuildXpSource)))
		{
			var setting = configuration.Source(source);
			setting.Xp = Math.Max(0, setting.Xp);
		}
		return errors;
	}

	/// <summary>
	/// What a source is worth for, as the people running the server know it
	/// </summary>
	internal static string SourceCaption(GuildXpSource source) => source switch
	{
		GuildXpSource.MonsterKill => Resources.GuildsSourceMonsterKill,
		GuildXpSource.EventFinish => Resources.GuildsSourceEventFinish,
		GuildXpSource.EventWin => Resources.GuildsSourceEventWin,
		GuildXpSource.WorldBossKill => Resources.GuildsSourceWorldBossKill,
		GuildXpSource.WorldBossDamage => Resources.GuildsSourceWorldBossDamage,
		GuildXpSource.Mission => Resources.GuildsSourceMission,
		GuildXpSource.OnlineTime => Resources.GuildsSourceOnlineTime,
		_ => Resources.GuildsSourceCastleSiege
	};

	protected override async Task OnInitializedAsync()
	{
		await LoadAsync();
		await base.OnInitializedAsync();
	}

	private static string Sydney(DateTime utc, GuildEngine engine)
		=> TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), engine.Clock.TimeZone)
			.ToString("ddd d MMM yyyy HH:mm", CultureInfo.CurrentUICulture);

	private async Task LoadAsync()
	{
		_isLoading = true;
		_errors.Clear();
		try
		{
			var (isInstalled, isActive, stored) = await PlugInSettings.ReadStoredAsync<GuildsConfiguration>(PersistenceContextProvider, typeof(GuildsPlugIn));
			// When the plug-in is not installed, the null configuration makes the page show its
			// not-installed notice and blocks saving.
			if (!isInstalled)
			{
				_configuration = null;
				return;
			}
			_isActive = isActive;
			var configuration = stored ?? new GuildsConfiguration();
			// The serialize and deserialize round trip gives the form its own copy of the
			// configuration, so edits made here change nothing stored until they are saved.
			configuration = JsonSerializer.Deserialize<GuildsConfiguration>(JsonSerializer.Serialize(configuration)) ?? new GuildsConfiguration();
			_configuration = configuration;
			_levels.Clear();
			_levels.AddRange(configuration.Levels.OrderBy(l => l.Level));
			_rewards.Clear();
			_rewards.AddRange(configuration.LadderRewards.OrderBy(r => r.RankFrom).Select(r => new RewardRow(r)));
			_engine = new GuildEngine(configuration, GuildStore.Open(configuration.FileName));
		}
		catch (Exception ex)
		{
			Logger.LogError(ex, "Error loading the guilds configuration.");
			ToastService.ShowError(string.Format(Resources.UnexpectedErrorOccurred, ex.Message));
		}
		finally
		{
			_isLoading = false;
		}
	}

	private void AddLevel()
	{
		var last = _levels.OrderBy(l => l.Level).LastOrDefault();
		_levels.Add(new GuildLevelDefinition
		{
			Level = (last?.Level ?? 0) + 1,
			Xp = last is null ? 0 : Math.Max(1, last.Xp * 3 / 2),
			ExperiencePercent = last?.ExperiencePercent ?? 0,
			ZenPercent = last?.ZenPercent ?? 0,
			Defense = last?.Defense ?? 0
		});
	}

	private void RemoveLevel(GuildLevelDefinition level) => _levels.Remove(level);

	private void AddReward()
	{
		// The next free slot, so the new row is not colliding with the ranking above it.
		var next = _rewards.Count == 0 ? 1 : _rewards.Max(r => Math.Max(r.Reward.RankFrom, r.Reward.RankTo)) + 1;
		_rewards.Add(new RewardRow(new GuildLadderReward { RankFrom = next, RankTo = next, CoinsPerMember = 10 }));
	}

	private void RemoveReward(RewardRow row) => _rewards.Remove(row);

	private async Task SaveAsync()
	{
		if (_configuration is null)
			return;
		_errors.Clear();
		_errors.AddRange(Apply(_configuration, _levels, _rewards.Select(r => (r.Reward, r.Items.ItemsText)).ToList()));
		if (_errors.Count > 0)
			return;

		_isSaving = true;
		try
		{
			var configuration = new PlugInConfiguration();
			configuration.SetConfiguration(_configuration);
			var json = configuration.CustomConfiguration ?? "{}";
			var id = typeof(GuildsPlugIn).GUID;
			// The first call is unconfirmed. If it returns a confirmation token, the same replace
			// is repeated with confirmation and that token.
			var token = (await PluginOperations.ReplaceFromPanelAsync(id, _configuration, json, false))["confirmationToken"]?.GetValue<string>();
			if (token is not null)
				await PluginOperations.ReplaceFromPanelAsync(id, _configuration, json, true, token);
			// The active flag is read back after the replace and toggled only when it differs from
			// the form.
			var (_, wasActive, _) = await PlugInSettings.ReadStoredAsync<GuildsConfiguration>(PersistenceContextProvider, typeof(GuildsPlugIn));
			if (wasActive != _isActive)
			{
				var activeToken = (await PluginOperations.SetActiveAsync(id, _isActive, false))["confirmationToken"]?.GetValue<string>();
				if (activeToken is not null)
					await PluginOperations.SetActiveAsync(id, _isActive, true, activeToken);
			}
			Logger.LogInformation("Saved the guilds configuration: {Levels} levels, {Rewards} ladder rewards, active: {Active}.",
				_configuration.Levels.Count, _configuration.LadderRewards.Count, _isActive);
			ToastService.ShowSuccess(Resources.GuildsSaved);
			// Reloading shows the stored result and builds a new engine over the saved file name.
			await LoadAsync();
		}
		catch (AdminOperationException ex)
		{
			// The operation's own message is shown as it is, without logging.
			ToastService.ShowError(ex.Message);
		}
		catch (Exception ex)
		{
			Logger.LogError(ex, "Error saving the guilds configuration.");
			ToastService.ShowError(string.Format(Resources.UnexpectedErrorOccurred, ex.Message));
		}
		finally
		{
			_isSaving = false;
		}
	}

	/// <summary>
	/// One ladder reward, with its items as text the form can edit
	/// </summary>
	private sealed class RewardRow
	{
		public RewardRow(GuildLadderReward reward)
		{
			Reward = reward;
			Items = new MissionRewardText { ItemsText = MissionConfigurationText.FormatItems(reward.Items) };
		}

		public GuildLadderReward Reward { get; }
		public MissionRewardText Items { get; }
	}
}
