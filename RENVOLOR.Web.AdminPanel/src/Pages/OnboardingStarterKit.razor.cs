using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.PlugIns.Onboarding;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.API;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Logging;
using System.Globalization;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// An administrator edits the new character flow's steps and the starter kit it grants.
///
/// The configuration is read and written through the plugin's persisted configuration.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/onboarding-starter-kit")]
public partial class OnboardingStarterKit : ComponentBase
{
    /// <summary>
    /// The configuration being edited, or <see langword="null"/> when the plugin isn't installed.
    /// </summary>
    private OnboardingConfiguration _configuration;

    /// <summary>
    /// Whether the plugin is active.
    /// </summary>
    private bool _isActive;

    /// <summary>
    /// Whether a load is in progress.
    /// </summary>
    private bool _isLoading = true;

    /// <summary>
    /// Whether there's a save in flight.
    /// </summary>
    private bool _isSaving;

    private readonly List<StepRow> _rows = [];
    private readonly List<StarterKitItem> _kitItems = [];
    private readonly List<string> _errors = [];
    private readonly List<(int Number, string Name)> _classes = [];

    /// <summary>
    /// The quest's final reward, bound to the panel's reward editor.
    /// </summary>
    private MissionRewardText _finalReward = new();

    /// <summary>
    /// Gets or sets the source that serves character classes.
    /// </summary>
    [Inject]
    private IDataSource<GameConfiguration> GameConfigurationSource { get; set; } = default!;

    /// <summary>
    /// Gets or sets the persistence context provider, used to read the plugin's stored configuration.
    /// </summary>
    [Inject]
    private IPersistenceContextProvider PersistenceContextProvider { get; set; } = default!;

    /// <summary>
    /// Gets or sets the operations service.
    /// </summary>
    [Inject]
    private RENVOLOR.Web.AdminPanel.Operations.PluginWriteOperations PluginOperations { get; set; } = default!;

    /// <summary>
    /// Gets or sets the toast service.
    /// </summary>
    [Inject]
    private RENVOLOR.Web.Shared.Components.Toast.IToastService ToastService { get; set; } = default!;

    /// <summary>
    /// Gets or sets the logger.
    /// </summary>
    [Inject]
    private ILogger<OnboardingStarterKit> Logger { get; set; } = default!;

    /// <summary>
    /// Validates and normalizes a configuration, sets the steps from the rows, returns the errors.
    /// </summary>
    /// <param name="configuration">The configuration to normalize, in place.</param>
    /// <param name="steps">The steps, each with its reward as text.</param>
    /// <param name="finalItems">The quest's final reward, as text.</param>
    /// <param name="kitItems">The kit's items.</param>
    /// <returns>What's wrong, or an empty list when the configuration is valid.</returns>
    internal static List<string> Apply(
        OnboardingConfiguration configuration,
        IReadOnlyList<(OnboardingStep Step, string RewardItems)> steps,
        string finalItems,
        IReadOnlyList<StarterKitItem> kitItems)
    {
        var errors = new List<string>();
        // Apply writes into the configuration even when it returns errors, so the caller must
        // store it only when the list comes back empty. Ids compare ordinally, so "Step-1" and
        // "step-1" count as distinct.
        var ids = new HashSet<string>(StringComparer.Ordinal);

        foreach ((OnboardingStep step, string rewardItems) in steps)
        {
            step.Id = step.Id.Trim();

            // The id is trimmed before this check and must then be 1 to 40 letters, digits,
            // underscores or hyphens. The duplicate check runs only for ids that pass, so a
            // malformed id is reported once.
            if (!Regex.IsMatch(step.Id, "^[A-Za-z0-9_-]{1,40}$"))
            {
                errors.Add(string.Format(Properties.Resources.OnboardingErrorId, step.Id));
            }
            else if (!ids.Add(step.Id))
            {
                errors.Add(string.Format(Properties.Resources.OnboardingErrorDuplicateId, step.Id));
            }

            // Checked for every kind, even those whose target field the form disables. An EnterMap
            // step with target 0 is still rejected.
            if (step.Target < 1)
            {
                errors.Add(string.Format(Properties.Resources.OnboardingErrorTarget, step.Id));
            }

            // When the text doesn't parse, the step keeps its previous items.
            if (MissionConfigurationText.TryParseItems(rewardItems, out List<MissionItemReward> items))
            {
                step.Reward.Items = items;
            }
            else
            {
                errors.Add(string.Format(Properties.Resources.MissionsErrorItems, step.Id));
            }

            step.Reward.Zen = Math.Max(0, step.Reward.Zen);
            step.Reward.Coins = Math.Max(0, step.Reward.Coins);
            // Widened to int for the clamp and narrowed back to short. -1 is the lowest allowed
            // value: -5 becomes -1 and 300 becomes 255.
            step.MapNumber = (short)Math.Clamp((int)step.MapNumber, -1, 255);
            step.ItemGroup = (short)Math.Clamp((int)step.ItemGroup, -1, 15);
            step.ItemNumber = (short)Math.Clamp((int)step.ItemNumber, -1, 511);
            step.NpcNumber = Math.Max((short)0, step.NpcNumber);
            step.MonsterNumber = Math.Max((short)0, step.MonsterNumber);
            step.SkillNumber = Math.Max((short)0, step.SkillNumber);
            step.Radius = Math.Min(step.Radius, (byte)50);
        }

        // The order of the rows becomes the stored step order.
        configuration.Steps = [.. steps.Select(static s => s.Step)];

        if (MissionConfigurationText.TryParseItems(finalItems, out List<MissionItemReward> finalRewardItems))
        {
            configuration.FinalReward.Items = finalRewardItems;
        }
        else
        {
            errors.Add(string.Format(Properties.Resources.MissionsErrorItems,
                Properties.Resources.OnboardingFinalReward));
        }

        configuration.FinalReward.Zen = Math.Max(0, configuration.FinalReward.Zen);
        configuration.FinalReward.Coins = Math.Max(0, configuration.FinalReward.Coins);

        var item = 0;

        foreach (StarterKitItem kitItem in kitItems)
        {
            // This counter is a 1-based position, used only to name the item in the error message.
            item++;

            // Out-of-range kit items are reported, not corrected, while option level and excellent
            // options below are capped silently.
            if (kitItem.Group < 0 || kitItem.Group > 15 ||
                kitItem.Number < 0 || kitItem.Number > 511 ||
                kitItem.Level > 15 ||
                kitItem.Count < 1 || kitItem.Count > 50)
            {
                errors.Add(string.Format(Properties.Resources.OnboardingErrorKitItem, item));
            }

            kitItem.OptionLevel = Math.Min(kitItem.OptionLevel, (byte)7);
            // (1 << 6) - 1 = 63, so any value above 63 becomes 63.
            kitItem.ExcellentOptions = Math.Min(kitItem.ExcellentOptions, (byte)((1 << 6) - 1));
        }

        StarterKitConfiguration kit = configuration.StarterKit;
        kit.Items = [.. kitItems];
        kit.Zen = Math.Max(0, kit.Zen);
        kit.Coins = Math.Max(0, kit.Coins);
        kit.LevelUpPoints = Math.Clamp(kit.LevelUpPoints, 0, 10000);
        // 10080 minutes is seven days. At least 1 minute is kept even when the buff is switched
        // off.
        kit.ExperienceBuff.Minutes = Math.Clamp(kit.ExperienceBuff.Minutes, 1, 10080);

        configuration.NewCharacterMaxLevel =
            Math.Clamp(configuration.NewCharacterMaxLevel, 0, 1000);

        return errors;
    }

    protected override async Task OnInitializedAsync()
    {
        await LoadAsync();
        await base.OnInitializedAsync();
    }

    private static string KindCaption(OnboardingStepKind kind) => kind switch
    {
        OnboardingStepKind.TalkToNpc => Properties.Resources.OnboardingKindTalkToNpc,
        OnboardingStepKind.EnterMap => Properties.Resources.OnboardingKindEnterMap,
        OnboardingStepKind.WalkTo => Properties.Resources.OnboardingKindWalkTo,
        OnboardingStepKind.KillMonsters => Properties.Resources.OnboardingKindKillMonsters,
        OnboardingStepKind.UseItem => Properties.Resources.OnboardingKindUseItem,
        OnboardingStepKind.UseSkill => Properties.Resources.OnboardingKindUseSkill,
        OnboardingStepKind.LearnSkill => Properties.Resources.OnboardingKindLearnSkill,
        OnboardingStepKind.ReachLevel => Properties.Resources.OnboardingKindReachLevel,
        OnboardingStepKind.JoinParty => Properties.Resources.OnboardingKindJoinParty,
        OnboardingStepKind.AddStatPoints => Properties.Resources.OnboardingKindAddStatPoints,
        OnboardingStepKind.OpenCashShop => Properties.Resources.OnboardingKindOpenCashShop,
        _ => Properties.Resources.OnboardingKindOpenMissions
    };

    private static bool HasCount(OnboardingStepKind kind) => kind is
        OnboardingStepKind.TalkToNpc or OnboardingStepKind.KillMonsters or
        OnboardingStepKind.UseItem or OnboardingStepKind.UseSkill or
        OnboardingStepKind.LearnSkill or OnboardingStepKind.ReachLevel or
        OnboardingStepKind.AddStatPoints;

    private static bool HasMap(OnboardingStepKind kind) => kind is
        OnboardingStepKind.EnterMap or OnboardingStepKind.WalkTo or OnboardingStepKind.KillMonsters;

    private async Task LoadAsync()
    {
        _isLoading = true;
        _errors.Clear();

        try
        {
            (bool installed, bool active, OnboardingConfiguration settings) =
                await PlugInSettings.ReadStoredAsync<OnboardingConfiguration>(
                    PersistenceContextProvider, typeof(OnboardingPlugIn), default);

            // The page shows the not-installed notice when the configuration is null. The finally
            // block still clears the loading flag after this return.
            if (!installed)
            {
                _configuration = null;
                return;
            }

            _isActive = active;

            // A clone, so a half-edited form never mutates the plugin's own copy until saved.
            var clone = settings ?? new OnboardingConfiguration();
            // The JSON round trip makes a deep copy. Anything System.Text.Json doesn't serialize
            // comes back at its default value in the copy.
            clone = JsonSerializer.Deserialize<OnboardingConfiguration>(
                JsonSerializer.Serialize(clone)) ?? new OnboardingConfiguration();

            _configuration = clone;
            _rows.Clear();
            // Rows wrap the clone's own step objects, so form edits write straight into the clone.
            _rows.AddRange(clone.Steps.Select(static s => new StepRow(s)));
            _kitItems.Clear();
            _kitItems.AddRange(clone.StarterKit.Items);
            _finalReward = new MissionRewardText { ItemsText = MissionConfigurationText.FormatItems(clone.FinalReward.Items) };

            // This must run after the kit items are filled, because it adds a label for every
            // class number those items use.
            await LoadClassesAsync();
        }
        catch (Exception exception)
        {
            Logger.LogError(exception, "Error loading the onboarding configuration.");
            // On failure the previous configuration and rows stay as they were.
            ToastService.ShowError(string.Format(Properties.Resources.UnexpectedErrorOccurred, exception.Message));
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Reads the game's character classes, so the kit offers them by name. Best effort: when the
    /// configuration can't be read, the kit still renders, and a class number that isn't there
    /// is listed too, with its number as its label.
    /// </summary>
    private async Task LoadClassesAsync()
    {
        _classes.Clear();

        try
        {
            GameConfiguration configuration =
                await GameConfigurationSource.GetOwnerAsync(Guid.Empty, default);

            _classes.AddRange(
                configuration.CharacterClasses.Where(c => c.CanGetCreated)
                    .OrderBy(c => c.Number)
                    .Select(c => ((int)c.Number, c.Name.ValueInNeutralLanguage ?? c.Number.ToString(CultureInfo.InvariantCulture))));
        }
        catch (Exception exception)
        {
            Logger.LogDebug(exception, "The character classes weren't read.");
        }

        // A kit item can ask for a class the table doesn't have, and it shouldn't be hidden.
        foreach (int number in _kitItems.Select(static i => (int)i.ClassNumber).Where(static n => n >= 0).Distinct())
        {
            if (_classes.All(c => c.Number != number))
            {
                // An unknown class 7 is listed as "#7".
                _classes.Add((number, $"#{number}"));
            }
        }
    }

    private void AddStep()
    {
        // Starts at count + 1 and walks up to a free id. With step-1 and step-3 present, step-3 is
        // taken, so the new row gets step-4.
        var number = _rows.Count + 1;

        while (_rows.Any(r => r.Step.Id == $"step-{number}"))
        {
            number++;
        }

        _rows.Add(new StepRow(new OnboardingStep
        {
            Id = $"step-{number}",
            Kind = OnboardingStepKind.KillMonsters,
            Target = 10,
            TitleEn = "New step",
            TitleVi = "Bước mới"
        }));
    }

    private void RemoveStep(StepRow row) => _rows.Remove(row);

    private void MoveStep(StepRow row, int by)
    {
        var index = _rows.IndexOf(row);
        var target = index + by;

        // A move past either end, or for a row no longer in the list, does nothing.
        if (index < 0 || target < 0 || target >= _rows.Count)
        {
            return;
        }

        _rows.RemoveAt(index);
        _rows.Insert(target, row);
    }

    /// <summary>
    /// These defaults are inside every range Apply checks, so a new item passes as is.
    /// </summary>
    private void AddKitItem() => _kitItems.Add(new StarterKitItem { Group = 14, Number = 1, Count = 1 });

    private void RemoveKitItem(StarterKitItem item) => _kitItems.Remove(item);

    private async Task SaveAsync()
    {
        OnboardingConfiguration configuration = _configuration;

        if (configuration is null)
        {
            return;
        }

        _errors.Clear();
        // Apply normalizes the edited clone in place, even when it reports errors.
        _errors.AddRange(Apply(configuration,
            _rows.Select(static r => (r.Step, r.Reward.ItemsText)).ToList(),
            _finalReward.ItemsText,
            _kitItems));

        if (_errors.Count > 0)
        {
            return;
        }

        _isSaving = true;

        try
        {
            // Serialized through the plugin configuration container, the way the plugin reads it.
            var container = new RENVOLOR.PlugIns.PlugInConfiguration();
            container.SetConfiguration(configuration);
            // "{}" is sent when the container produces no text.
            string custom = container.CustomConfiguration ?? "{}";

            Guid plugInId = typeof(OnboardingPlugIn).GUID;

            // This is a two-phase call. When the first response carries a confirmationToken, the
            // same replace is sent again with that token to confirm it. Without a token, no second
            // call is made.
            var response =
                await PluginOperations.ReplaceFromPanelAsync(plugInId, configuration, custom, false, null, default);

            string nextToken = response["confirmationToken"]?.GetValue<string>();

            if (nextToken is not null)
            {
                await PluginOperations.ReplaceFromPanelAsync(plugInId, configuration, custom, true, nextToken, default);
            }

            // Only switch the plugin when its stored state differs from the form's.
            (_, bool active, _) =
                await PlugInSettings.ReadStoredAsync<OnboardingConfiguration>(
                    PersistenceContextProvider, typeof(OnboardingPlugIn), default);

            if (active != _isActive)
            {
                var switchResponse =
                    await PluginOperations.SetActiveAsync(plugInId, _isActive, false, null, default);

                string switchNext = switchResponse["confirmationToken"]?.GetValue<string>();

                if (switchNext is not null)
                {
                    await PluginOperations.SetActiveAsync(plugInId, _isActive, true, switchNext, default);
                }
            }

            Logger.LogInformation(
                "Saved the onboarding configuration: {Count} steps, {Items} kit items, active: {Active}.",
                configuration.Steps.Count, configuration.StarterKit.Items.Count, _isActive);

            ToastService.ShowSuccess(Properties.Resources.OnboardingSaved);
            // Read back what was stored.
            await LoadAsync();
        }
        catch (Operations.AdminOperationException exception)
        {
            // An operation error is shown as its own message and isn't logged.
            ToastService.ShowError(exception.Message);
        }
        catch (Exception exception)
        {
            Logger.LogError(exception, "Error saving the onboarding configuration.");
            ToastService.ShowError(string.Format(Properties.Resources.UnexpectedErrorOccurred, exception.Message));
        }
        finally
        {
            _isSaving = false;
        }
    }

    /// <summary>
    /// A step under edit, with its reward as the text the admin types.
    /// </summary>
    private sealed class StepRow
    {
        public StepRow(OnboardingStep step)
        {
            Step = step;
            Reward = new MissionRewardText { ItemsText = MissionConfigurationText.FormatItems(step.Reward.Items) };
        }

        public OnboardingStep Step { get; }

        public MissionRewardText Reward { get; }
    }
}
