/*
 * Edits the Discord integration's settings as a staged form and applies them all in one save.
 * OnInitializedAsync resolves the optional DiscordIntegration and subscribes to its
 * PropertyChanged. LoadAsync then copies the editable settings and the game event publisher state
 * into fields and records a JSON snapshot of every input. HasUnsavedChanges compares a fresh
 * snapshot with that one, and the flag disables tests, server checks and provisioning and blocks
 * navigation. SaveAsync validates and parses the inputs through TryApplyInputs, writes the
 * settings file and the publisher plug-in configuration, asks the integration to apply them, and
 * reloads. Removing a chat binding acts on the bot at once, outside the staged save.
 */
using System.ComponentModel;
using System.Globalization;
using System.Net;
using System.Text.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Discord;
using RENVOLOR.Discord.ChatBridge;
using RENVOLOR.Discord.Provisioning;
using RENVOLOR.GameLogic.PlugIns.GameEvents;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
///   The wizard for connecting the Discord integration with its bot.
/// </summary>
[Authorize]
[Authorize(Policy = "RENVOLOR.Administrator")]
[Route("/discord")]
public class DiscordSetup : ComponentBase, IDisposable
{
    /// <summary>
    /// Lower bound in seconds for the status update interval. TryApplyInputs rejects smaller values
    /// through ValidateMinimum and also clamps the stored TimeSpan with Math.Max against it. The
    /// number input in BuildRenderTree repeats the same limit as the literal "10" in its min
    /// attribute, so both must change together.
    /// </summary>
    private const int MinimumStatusUpdateSeconds = 10;

    /// <summary>
    /// Webhook URLs typed in this session, per category. Saved URLs are never copied in, so the
    /// inputs stay blank and only a placeholder marks a saved one. Blank or whitespace entries are
    /// ignored by both TryApplyInputs and SerializeInputs, so clearing a field does not remove a
    /// saved webhook; RemoveWebhook does that.
    /// </summary>
    private readonly Dictionary<DiscordChannelCategory, string> _newWebhooks = new();
    /// <summary>
    /// Staged channel id per category as raw text. LoadRoutingInputs fills it from
    /// settings.Bot.Channels and TryReadChannelInputs parses it back on save. An empty string means
    /// no explicit channel, and that category is then left out of the saved dictionary.
    /// </summary>
    private readonly Dictionary<DiscordChannelCategory, string> _channelIdTexts = new();
    /// <summary>
    /// Cache of ConfigurationService.IsDefinedElsewhere per configuration key, filled lazily by
    /// IsDefinedElsewhere because one render pass asks for the same keys many times. LoadAsync
    /// clears it, so a reload queries the other configuration sources again.
    /// </summary>
    private readonly Dictionary<string, bool> _definedElsewhere = new();
    /// <summary>
    /// Last test outcome per category, written by TestAsync. A result is rendered only while there
    /// are no unsaved changes, and InvalidateChecks empties the map on every load and mode switch.
    /// </summary>
    private readonly Dictionary<DiscordChannelCategory, DiscordTestResult> _testResults = new();
    /// <summary>
    /// Categories whose test is in flight. TestAsync uses the return value of Add as a guard, so a
    /// second click on the same row while its test runs does nothing. A non-empty set also disables
    /// the test-all and save buttons.
    /// </summary>
    private readonly HashSet<DiscordChannelCategory> _runningTests = [];
    /// <summary>
    /// Validation messages keyed by the field name that FieldError looks up, for example
    /// "discordStatusInterval" or "discordChannel-Staff". TryApplyInputs clears it at the start of
    /// every save attempt and LoadAsync clears it on reload.
    /// </summary>
    private readonly Dictionary<string, string> _validationErrors = new();
    /// <summary>
    /// Every DiscordChannelCategory value in enum declaration order. It sets the row order of the
    /// notification table and the order in which TestAllAsync runs its tests.
    /// </summary>
    private static readonly IReadOnlyList<DiscordChannelCategory> Categories = Enum.GetValues<DiscordChannelCategory>();

    /// <summary>
    /// Language choices for settings.Language as (stored value, display label) pairs. The labels
    /// are shown as written and are not looked up in the resources.
    /// </summary>
    private static readonly IReadOnlyList<(string Value, string Label)> Languages =
    [
        ("en", "English"),
        ("de", "Deutsch")
    ];
    /// <summary>
    /// Server layout used for the default-channel hints and the provisioning preview. LoadAsync
    /// replaces it through LoadLayout, so this initializer only serves renders before the first
    /// load.
    /// </summary>
    private DiscordServerLayout _layout = DiscordServerLayout.LoadDefault();
    /// <summary>
    /// Editable settings loaded by LoadAsync. The field is null before the first load finishes and
    /// after a failed load, which makes BuildRenderTree stop after the loading text or the error
    /// box. Several inputs bind straight into this object instead of a staged text field.
    /// </summary>
    private DiscordSettings? _settings;
    /// <summary>
    /// Running integration taken from the service provider in OnInitializedAsync. It stays null
    /// when none is registered or the panel is not hosted embedded. Its Bot, applied Settings and
    /// SettingsError feed the status card, the step badges and RouteText.
    /// </summary>
    private DiscordIntegration? _integration;
    /// <summary>
    /// Outcome of the last provisioning run, kept for display. A later run replaces it, and neither
    /// LoadAsync nor InvalidateChecks clears it.
    /// </summary>
    private DiscordProvisioningResult? _setupResult;
    /// <summary>
    /// Result of the last server check. It is null until a check has run and again after
    /// InvalidateChecks, and GetServerStepState derives the step 3 badge from it.
    /// </summary>
    private DiscordServerCheck? _serverCheck;
    /// <summary>
    /// Message of the exception that made LoadAsync fail. While it is set, BuildRenderTree shows
    /// only the error box and a reload button.
    /// </summary>
    private string? _loadError;
    /// <summary>
    /// JSON snapshot produced by SerializeInputs at the end of the last successful LoadAsync.
    /// HasUnsavedChanges compares a fresh snapshot against this text, so any value that
    /// SerializeInputs includes counts as a change.
    /// </summary>
    private string _savedInputs = string.Empty;
    /// <summary>
    /// Staged mode: true for the bot, false for webhooks only. It is written to settings.UseBot
    /// only on save, and LoadAsync derives it when the file leaves UseBot unset.
    /// </summary>
    private bool _useBot = true;
    /// <summary>
    /// Set for the whole of SaveAsync. It disables the save and discard buttons and the publisher
    /// switch, and it swaps the save button caption.
    /// </summary>
    private bool _isSaving;
    /// <summary>
    /// Set while SetUpServerAsync waits for provisioning. It disables the setup button and the save
    /// button.
    /// </summary>
    private bool _isSettingUp;
    /// <summary>
    /// Staged active state of the game event publisher plug-in. It is null when
    /// LoadPublisherStateAsync failed, which hides the switch and makes SavePublisherSettingsAsync
    /// skip the plug-in entirely.
    /// </summary>
    private bool? _isPublisherActive;
    /// <summary>
    /// The three filter texts are comma separated lists. On save, TryApplyPublisherInputs parses
    /// boss numbers as short and both milestone lists as int.
    /// </summary>
    private string _bossMonsterNumbersText = string.Empty;
    private string _levelMilestonesText = string.Empty;
    private string _masterLevelMilestonesText = string.Empty;
    /// <summary>
    /// Token typed in this session, never filled from the saved token. A blank value keeps the
    /// saved token, and the remove button clears the saved one through RemoveToken.
    /// </summary>
    private string _newToken = string.Empty;
    /// <summary>
    /// Staged server id as text; blank means no explicit server. TryParseId turns it into a ulong
    /// or null on save, and SetUpServerAsync falls back to Bot.RoutingServerId when it is blank.
    /// </summary>
    private string _serverIdText = string.Empty;
    /// <summary>
    /// Staged status channel id as text. TryParseId parses it on save, and blank stores null.
    /// </summary>
    private string _statusChannelIdText = string.Empty;
    /// <summary>
    /// Comma separated entries for settings.EventAnnouncingServerIds, parsed as byte values. Each
    /// entry must be 0 to 255, so "300" or "-1" makes the save fail with a toast.
    /// </summary>
    private string _eventServerIdsText = string.Empty;
    /// <summary>
    /// Comma separated Discord server ids for the chat bridge allow list, parsed as ulong on save.
    /// </summary>
    private string _allowedServerIdsText = string.Empty;

    /// <summary>
    ///   The chats which are currently bound to a channel of the server.
    /// </summary>
    private IReadOnlyList<DiscordChatBindingInfo>? _chatBindings;

    /// <summary>
    ///   The binding which is waiting to be confirmed before it is removed.
    /// </summary>
    private ulong? _bindingToRemove;

    /// <summary>
    /// Text of the polite live region in the save bar. It holds the applying text during a save and
    /// the outcome afterwards. It also becomes the applied text whenever the integration reports a
    /// change while the bot is connected.
    /// </summary>
    private string? _applyStatus;

    /// <summary>
    ///   The possibly unsaved settings of the game event publisher.
    /// </summary>
    private GameEventPublisherConfiguration? _publisherSettings;

    /// <summary>
    /// Staged status update interval in whole seconds. LoadRoutingInputs casts the saved TimeSpan's
    /// TotalSeconds to int, so 90.7 seconds shows as 90.
    /// </summary>
    private int _statusUpdateSeconds;

    /// <summary>
    /// Reads and writes the settings file, reports which keys come from other configuration
    /// sources, and maps a key to its environment key for the managed hints.
    /// </summary>
    [Inject]
    private DiscordConfigurationService ConfigurationService { get; set; } = null!;

    /// <summary>
    /// Used once, in OnInitializedAsync, to look up the optional integration.
    /// </summary>
    [Inject]
    private IServiceProvider ServiceProvider { get; set; } = null!;

    /// <summary>
    /// Game configuration store; the publisher plug-in's configuration is read from it on load and
    /// written back through its context on save.
    /// </summary>
    [Inject]
    private RENVOLOR.Persistence.IDataSource<GameConfiguration> GameConfigurationSource { get; set; } = null!;

    [Inject]
    private IToastService ToastService { get; set; } = null!;

    /// <summary>
    /// After the publisher configuration is persisted, it receives the same configuration so the
    /// running plug-in gets it as well.
    /// </summary>
    [Inject]
    private RENVOLOR.PlugIns.PlugInManager PlugInManager { get; set; } = null!;

    [Inject]
    private ILogger<DiscordSetup> Logger { get; set; } = null!;

    /// <summary>
    /// True while CheckServerAsync runs. It disables the check button and the save button.
    /// </summary>
    private bool IsCheckingServer { get; set; }

    /// <summary>
    /// Shows the discard confirmation in the save bar. RequestDiscardAsync sets it; LoadAsync and
    /// the keep-editing button reset it.
    /// </summary>
    private bool ConfirmDiscard { get; set; }

    /// <summary>
    /// View-only toggle for the webhook column in bot mode. It is not part of SerializeInputs, so
    /// flipping it never counts as a change.
    /// </summary>
    private bool ShowWebhookEditor { get; set; }

    /// <summary>
    /// Time of the last test or server check, in UTC. It is shown with the "u" format and hidden
    /// while there are unsaved changes.
    /// </summary>
    private DateTimeOffset? LastCheckedAt { get; set; }

    /// <summary>
    /// The bot of the running integration, not of the staged form; null when there is no
    /// integration or it has no bot.
    /// </summary>
    private DiscordBot? Bot => _integration?.Bot;

    /// <summary>
    ///   The token of the bot, either the one which is staged in the form or the
    ///   one which is already saved.
    /// </summary>
    private string? EffectiveToken =>
        !string.IsNullOrWhiteSpace(_newToken) ? _newToken.Trim() : _integration?.Settings.Bot.Token ?? _settings?.Bot.Token;

    /// <summary>
    /// Reads the staged mode, not the applied one, so the layout of the page switches as soon as
    /// the mode select changes.
    /// </summary>
    private bool UsesBot => _useBot;

    /// <summary>
    /// String bridge for the mode select: "bot" maps to true and any other value to webhooks.
    /// Setting it also runs OnModeChanged, which drops test and check results taken under the
    /// previous mode.
    /// </summary>
    private string IntegrationMode
    {
        get => _useBot ? "bot" : "webhooks";
        set
        {
            _useBot = value == "bot";
            OnModeChanged();
        }
    }

    /// <summary>
    ///   The webhook fallback can either be held back or shown as a control for
    ///   every category.
    /// </summary>
    private bool ShowsWebhooks => ShowWebhookEditor || !UsesBot ||
        (_settings?.Webhooks.Count ?? 0) > 0 || Categories.Any(category => IsDefinedElsewhere($"Webhooks:{category}"));

    /// <summary>
    /// Placeholder for the status channel. It names the first layout channel flagged ShowsStatus,
    /// or shows the no-default text when no channel is flagged.
    /// </summary>
    private string DefaultStatusChannelText =>
        DefaultChannelText(_layout.Channels.FirstOrDefault(channel => channel.ShowsStatus)?.Name);

    /// <summary>
    /// Builds the invite link from the application id that DiscordBotToken extracts from
    /// EffectiveToken. The link is null when no id can be taken from the token, and step 2 then
    /// shows the needs-token hint. Because EffectiveToken prefers the typed token, the link follows
    /// the token field before anything is saved.
    /// </summary>
    private string? InviteUrl =>
        DiscordBotToken.GetApplicationId(EffectiveToken) is { } applicationId
            ? DiscordBotToken.CreateInviteUrl(applicationId)
            : null;

    /// <summary>
    /// Connected means the bot's ServerState is Running. Starting and every other state count as
    /// not connected.
    /// </summary>
    private bool IsBotConnected => Bot?.ServerState == ServerState.Running;

    /// <summary>
    /// Serializes the whole staged state on each read and compares it with the snapshot; false
    /// while nothing is loaded. It gates tests, checks, provisioning, saving and navigation, and is
    /// read many times per render.
    /// </summary>
    private bool HasUnsavedChanges => _settings is not null && SerializeInputs() != _savedInputs;

    /// <summary>
    /// Text channels reported by the connected bot. The list is empty when the bot is not
    /// connected, so the channel fields fall back to plain id inputs. The null-forgiving Bot is
    /// covered because IsBotConnected is false whenever Bot is null.
    /// </summary>
    private IReadOnlyList<DiscordChannelOption> TextChannels
    {
        get
        {
            if (!IsBotConnected)
                return [];

            return Bot!.GetTextChannels();
        }
    }

    /// <summary>
    /// Step states are recomputed on every read from live bot state, the staged form and the stored
    /// check results; see the Get…StepState methods.
    /// </summary>
    private StepState BotStepState => GetBotStepState();

    /// <summary>
    /// Step 2 counts as done only when the bot is connected and reports more than zero current
    /// connections. Otherwise it stays Open; this step has no intermediate state.
    /// </summary>
    private StepState InviteStepState => IsBotConnected && Bot!.CurrentConnections > 0 ? StepState.Verified : StepState.Open;

    private StepState ServerStepState => GetServerStepState();

    private StepState NotificationsStepState => GetNotificationsStepState();

    /// <inheritdoc />
    public void Dispose()
    {
        var integration = _integration;
        if (integration is not null)
            integration.PropertyChanged -= OnIntegrationPropertyChanged;
    }

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync().ConfigureAwait(true);

        // Outside embedded hosting the integration is not looked up and nothing is loaded.
        // BuildRenderTree repeats the check and shows a not-available notice instead of the form.
        if (!AdminPanelEnvironment.IsHostingEmbedded)
            return;

        // GetService returns null when no integration is registered. The page then still loads and
        // edits the settings file, only without live status, tests or provisioning.
        _integration = ServiceProvider.GetService<DiscordIntegration>();
        // Every property change of the integration triggers a re-render through
        // OnIntegrationPropertyChanged; Dispose removes this handler.
        if (_integration is not null)
            _integration.PropertyChanged += OnIntegrationPropertyChanged;

        // Settings load first, then the chat bindings. The bindings only need a connected bot and
        // are loaded even when the settings load failed.
        await LoadAsync().ConfigureAwait(true);
        await LoadChatBindingsAsync().ConfigureAwait(true);
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Every builder call carries a fixed sequence number that marks its place in this method.
        // The renderer diffs frames by these numbers, so new markup needs new, unique, increasing
        // numbers, and no number may move to a different place. Output runs top to bottom: title
        // and help, then early exits for non-embedded hosting, a load error or missing settings,
        // then the mode card, the status card, the step cards and the save bar.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.AddContent(2, "RENVOLOR: ");
            titleBuilder.AddContent(3, Properties.Resources.Discord);
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(4, "\n");
        builder.OpenComponent<RENVOLOR.Web.Shared.Components.Breadcrumb>(5);
        builder.AddComponentParameter(6, "IsFirstFromRoot", true);
        builder.AddComponentParameter(7, "Caption", Properties.Resources.Discord);
        builder.CloseComponent();
        builder.AddMarkupContent(8, "\n");
        builder.OpenElement(9, "h1");
        builder.AddContent(10, Properties.Resources.Discord);
        builder.CloseElement();
        builder.AddMarkupContent(11, "\n");
        builder.OpenComponent<RENVOLOR.Web.AdminPanel.Components.PageHelp>(12);
        builder.AddComponentParameter(13, "Text", Properties.Resources.PageHelpTextDiscordSetup);
        builder.CloseComponent();

        if (!AdminPanelEnvironment.IsHostingEmbedded)
        {
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "alert alert-info");
            builder.AddAttribute(16, "role", "alert");
            builder.AddContent(17, Properties.Resources.DiscordNotAvailable);
            builder.CloseElement();
            return;
        }

        builder.OpenElement(18, "p");
        builder.AddAttribute(19, "class", "text-muted");
        builder.AddContent(20, UiText("DiscordOverview"));
        builder.CloseElement();
        builder.AddMarkupContent(21, "\n");
        builder.OpenElement(22, "details");
        builder.AddAttribute(23, "class", "mb-3 small text-muted");
        builder.OpenElement(24, "summary");
        builder.AddContent(25, UiText("DiscordConfigurationSource"));
        builder.CloseElement();
        builder.AddMarkupContent(26, "\n    ");
        builder.OpenElement(27, "code");
        builder.AddContent(28, ConfigurationService.FilePath);
        builder.CloseElement();
        builder.AddMarkupContent(29, "\n    ");
        builder.OpenElement(30, "p");
        builder.AddContent(31, UiText("DiscordConfigurationSourcesHint"));
        builder.CloseElement();
        builder.CloseElement();

        // A failed load leaves _settings null. The page then shows only the error with the file
        // path and a reload button that runs LoadAsync again.
        if (_loadError is { } loadError)
        {
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "alert alert-danger");
            builder.AddAttribute(34, "role", "alert");
            builder.AddContent(35, string.Format(Properties.Resources.DiscordLoadError, ConfigurationService.FilePath, loadError));
            builder.CloseElement();
            builder.AddMarkupContent(36, "\n    ");
            builder.OpenElement(37, "button");
            builder.AddAttribute(38, "title", Properties.Resources.PageHelpHintRefresh);
            builder.AddAttribute(39, "type", "button");
            builder.AddAttribute(40, "class", "btn btn-secondary");
            builder.AddAttribute(41, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadAsync));
            builder.AddMarkupContent(42, "<span class=\"oi oi-reload\" aria-hidden=\"true\"></span> ");
            builder.AddContent(43, Properties.Resources.Reload);
            builder.CloseElement();
            return;
        }

        // Until LoadAsync completes, only the loading text renders. The local settings is the
        // object that many inputs below bind into.
        if (_settings is not { } settings)
        {
            builder.OpenElement(44, "p");
            builder.AddContent(45, Properties.Resources.Loading);
            builder.CloseElement();
            return;
        }

        // ConfirmExternalNavigation makes the browser ask before leaving the app or reloading
        // while there are unsaved changes. In-app navigation goes to PreventUnsavedNavigation,
        // which cancels it instead of asking.
        builder.OpenComponent<NavigationLock>(46);
        builder.AddComponentParameter(47, "ConfirmExternalNavigation", HasUnsavedChanges);
        builder.AddComponentParameter(48, "OnBeforeInternalNavigation", EventCallback.Factory.Create<LocationChangingContext>(this, PreventUnsavedNavigation));
        builder.CloseComponent();
        builder.AddMarkupContent(49, "\n");

        // Mode selection
        builder.OpenElement(50, "div");
        builder.AddAttribute(51, "class", "card mb-3");
        builder.OpenElement(52, "div");
        builder.AddAttribute(53, "class", "card-body");
        builder.OpenElement(54, "label");
        builder.AddAttribute(55, "for", "discordMode");
        builder.AddAttribute(56, "class", "form-label");
        builder.AddContent(57, UiText("DiscordMode"));
        builder.CloseElement();
        builder.AddMarkupContent(58, "\n        ");
        builder.OpenElement(59, "select");
        builder.AddAttribute(60, "id", "discordMode");
        builder.AddAttribute(61, "class", "form-select");
        // When UseBot comes from another configuration source, the select is disabled and a hint
        // below names the key that manages it. The same pattern recurs for every managed setting
        // on the page.
        builder.AddAttribute(62, "disabled", IsDefinedElsewhere("UseBot"));
        builder.AddAttribute(63, "value", BindConverter.FormatValue(IntegrationMode));
        // The binder writes through IntegrationMode, so a mode change also clears test and check
        // results.
        builder.AddAttribute(64, "onchange", EventCallback.Factory.CreateBinder(this, value => IntegrationMode = value!, IntegrationMode));
        builder.SetUpdatesAttributeName("value");
        builder.OpenElement(65, "option");
        builder.AddAttribute(66, "value", "bot");
        builder.AddContent(67, UiText("DiscordModeBot"));
        builder.CloseElement();
        builder.AddMarkupContent(68, "\n            ");
        builder.OpenElement(69, "option");
        builder.AddAttribute(70, "value", "webhooks");
        builder.AddContent(71, UiText("DiscordModeWebhooks"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(72, "\n        ");
        builder.OpenElement(73, "p");
        builder.AddAttribute(74, "class", "form-text mb-0");
        builder.AddContent(75, UiText("DiscordModeHint"));
        builder.CloseElement();
        if (IsDefinedElsewhere("UseBot"))
        {
            builder.OpenElement(76, "p");
            builder.AddAttribute(77, "class", "form-text mb-0");
            builder.AddContent(78, ManagedHint("UseBot"));
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(79, "\n");

        // Status
        builder.OpenElement(80, "div");
        builder.AddAttribute(81, "class", "card mb-3");
        builder.OpenElement(82, "div");
        builder.AddAttribute(83, "class", "card-header");
        builder.AddContent(84, Properties.Resources.DiscordStatus);
        builder.CloseElement();
        builder.AddMarkupContent(85, "\n    ");
        builder.OpenElement(86, "div");
        builder.AddAttribute(87, "class", "card-body");
        // The status card reflects the running bot, not the staged mode. Without a bot, the text
        // depends on the staged mode; otherwise it depends on ServerState, with Running, Starting
        // and everything else shown as stopped.
        var bot = Bot;
        if (bot is null)
        {
            builder.OpenElement(88, "p");
            builder.AddAttribute(89, "class", "mb-2");
            builder.AddContent(90, UsesBot ? Properties.Resources.DiscordStatusNotConfigured : UiText("DiscordWebhooksModeReady"));
            builder.CloseElement();
            // With no bot but notifications enabled in the applied settings, the webhooks-only
            // note is added under the status line.
            if (_integration?.Settings.IsNotificationEnabled ?? false)
            {
                builder.OpenElement(91, "p");
                builder.AddAttribute(92, "class", "mb-2 text-muted");
                builder.AddContent(93, Properties.Resources.DiscordWebhooksOnly);
                builder.CloseElement();
            }
        }
        else if (bot.ServerState == ServerState.Running)
        {
            builder.OpenElement(94, "p");
            builder.AddAttribute(95, "class", "mb-2 text-success");
            builder.AddContent(96, string.Format(Properties.Resources.DiscordStatusConnected, bot.UserName, bot.CurrentConnections));
            builder.CloseElement();
        }
        else if (bot.ServerState == ServerState.Starting)
        {
            builder.OpenElement(97, "p");
            builder.AddAttribute(98, "class", "mb-2");
            builder.AddContent(99, Properties.Resources.DiscordStatusConnecting);
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(100, "p");
            builder.AddAttribute(101, "class", "mb-2");
            builder.AddContent(102, Properties.Resources.DiscordStatusStopped);
            builder.CloseElement();
        }

        if (UsesBot)
        {
            // Bot problems are shown only in bot mode. None, an unlisted problem or a missing bot
            // renders no alert.
            switch (Bot?.Problem)
            {
                case DiscordBotProblem.TokenRejected:
                    builder.OpenElement(103, "div");
                    builder.AddAttribute(104, "class", "alert alert-danger mb-2");
                    builder.AddAttribute(105, "role", "alert");
                    builder.AddContent(106, Properties.Resources.DiscordProblemTokenRejected);
                    builder.CloseElement();
                    break;
                case DiscordBotProblem.IntentNotEnabled:
                    builder.OpenElement(107, "div");
                    builder.AddAttribute(108, "class", "alert alert-danger mb-2");
                    builder.AddAttribute(109, "role", "alert");
                    builder.AddContent(110, Properties.Resources.DiscordProblemIntentNotEnabled);
                    builder.CloseElement();
                    break;
                case DiscordBotProblem.StartFailed:
                    builder.OpenElement(111, "div");
                    builder.AddAttribute(112, "class", "alert alert-danger mb-2");
                    builder.AddAttribute(113, "role", "alert");
                    builder.AddContent(114, Properties.Resources.DiscordProblemStartFailed);
                    builder.CloseElement();
                    break;
            }
        }

        // SettingsError comes from the integration's last attempt to apply settings and is shown
        // in either mode.
        if (_integration?.SettingsError is { } settingsError)
        {
            builder.OpenElement(115, "div");
            builder.AddAttribute(116, "class", "alert alert-danger mb-2");
            builder.AddAttribute(117, "role", "alert");
            builder.AddContent(118, string.Format(Properties.Resources.DiscordSettingsError, settingsError));
            builder.CloseElement();
        }

        // The switch stages the publisher's active flag and is hidden when that state could not be
        // read. It writes _isPublisherActive directly, without a binder; the change counts as
        // unsaved because the flag is part of SerializeInputs.
        if (_isPublisherActive is { } isPublisherActive)
        {
            builder.OpenElement(119, "div");
            builder.AddAttribute(120, "class", "form-check form-switch mb-1");
            builder.OpenElement(121, "input");
            builder.AddAttribute(122, "id", "discordPublisher");
            builder.AddAttribute(123, "class", "form-check-input");
            builder.AddAttribute(124, "type", "checkbox");
            builder.AddAttribute(125, "role", "switch");
            builder.AddAttribute(126, "checked", isPublisherActive);
            builder.AddAttribute(127, "disabled", _isSaving);
            builder.AddAttribute(128, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => { _isPublisherActive = e.Value is true; }));
            builder.CloseElement();
            builder.AddMarkupContent(129, "\n                ");
            builder.OpenElement(130, "label");
            builder.AddAttribute(131, "class", "form-check-label");
            builder.AddAttribute(132, "for", "discordPublisher");
            builder.AddContent(133, Properties.Resources.DiscordPublisherSwitch);
            builder.CloseElement();
            builder.CloseElement();
            // Active shows the staged-state note; inactive shows a warning alert instead.
            if (isPublisherActive)
            {
                builder.OpenElement(134, "p");
                builder.AddAttribute(135, "class", "mb-0 text-muted");
                builder.AddContent(136, UiText("DiscordPublisherStaged"));
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(137, "div");
                builder.AddAttribute(138, "class", "alert alert-warning mb-0");
                builder.AddAttribute(139, "role", "alert");
                builder.AddContent(140, Properties.Resources.DiscordPublisherInactive);
                builder.CloseElement();
            }
        }

        builder.CloseElement();
        builder.CloseElement();

        // Steps 1 to 3 exist only in bot mode. Step 4 renders in both modes with different
        // columns.
        if (UsesBot)
        {
            // Step 1: the bot
            builder.OpenElement(141, "details");
            builder.AddAttribute(142, "class", "card mb-3");
            // Each step card starts expanded unless its badge state is Verified, so finished steps
            // collapse.
            builder.AddAttribute(143, "open", BotStepState != StepState.Verified);
            builder.OpenElement(144, "summary");
            builder.AddAttribute(145, "class", "card-header");
            builder.AddContent(146, Properties.Resources.DiscordStep1Title);
            builder.AddContent(147, " ");
            builder.AddContent(148, StepBadge(BotStepState));
            builder.CloseElement();
            builder.AddMarkupContent(149, "\n    ");
            builder.OpenElement(150, "div");
            builder.AddAttribute(151, "class", "card-body");
            builder.OpenElement(152, "p");
            builder.AddContent(153, Properties.Resources.DiscordStep1Text);
            builder.CloseElement();
            builder.AddMarkupContent(154, "\n        ");
            builder.OpenElement(155, "p");
            builder.OpenElement(156, "a");
            builder.AddAttribute(157, "href", "https://discord.com/developers/applications");
            builder.AddAttribute(158, "target", "_blank");
            builder.AddAttribute(159, "rel", "noopener noreferrer");
            builder.AddContent(160, Properties.Resources.DiscordOpenDeveloperPortal);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(161, "\n        ");
            builder.OpenElement(162, "label");
            builder.AddAttribute(163, "class", "form-label");
            builder.AddAttribute(164, "for", "discordToken");
            builder.AddContent(165, Properties.Resources.DiscordToken);
            builder.CloseElement();
            // A token managed elsewhere is never editable here; only the hint with its key is
            // shown.
            if (IsDefinedElsewhere("Bot:Token"))
            {
                builder.OpenElement(166, "p");
                builder.AddAttribute(167, "class", "form-text");
                builder.AddContent(168, ManagedHint("Bot:Token"));
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(169, "div");
                builder.AddAttribute(170, "class", "input-group mb-2");
                builder.OpenElement(171, "input");
                builder.AddAttribute(172, "id", "discordToken");
                // A password input bound only to _newToken, so the saved token is never put into
                // the field. The placeholder merely marks that a saved one exists.
                builder.AddAttribute(173, "type", "password");
                builder.AddAttribute(174, "class", "form-control font-monospace");
                builder.AddAttribute(175, "autocomplete", "off");
                builder.AddAttribute(176, "placeholder", settings.Bot.Token == null ? null : Properties.Resources.DiscordSecretSet);
                builder.AddAttribute(177, "value", BindConverter.FormatValue(_newToken));
                // oninput updates on every keystroke, so HasUnsavedChanges, the invite link and
                // the step 1 badge follow the typing. Most other text fields use onchange and
                // update when they lose focus.
                builder.AddAttribute(178, "oninput", EventCallback.Factory.CreateBinder(this, value => _newToken = value!, _newToken));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                // The remove button appears only while the loaded settings hold a token.
                // RemoveToken clears it in the staged settings, and the change takes effect on
                // save.
                if (settings.Bot.Token != null)
                {
                    builder.OpenElement(179, "button");
                    builder.AddAttribute(180, "title", Properties.Resources.PageHelpHintDelete);
                    builder.AddAttribute(181, "type", "button");
                    builder.AddAttribute(182, "class", "btn btn-outline-danger");
                    builder.AddAttribute(183, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RemoveToken));
                    builder.AddContent(184, Properties.Resources.Remove);
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.OpenElement(185, "p");
            builder.AddAttribute(186, "class", "form-text mb-0");
            builder.AddContent(187, UiText("DiscordSecretStaged"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Step 2: the invitation
            builder.OpenElement(188, "details");
            builder.AddAttribute(189, "class", "card mb-3");
            builder.AddAttribute(190, "open", InviteStepState != StepState.Verified);
            builder.OpenElement(191, "summary");
            builder.AddAttribute(192, "class", "card-header");
            builder.AddContent(193, Properties.Resources.DiscordStep2Title);
            builder.AddContent(194, " ");
            builder.AddContent(195, StepBadge(InviteStepState));
            builder.CloseElement();
            builder.AddMarkupContent(196, "\n    ");
            builder.OpenElement(197, "div");
            builder.AddAttribute(198, "class", "card-body");
            builder.OpenElement(199, "p");
            builder.AddContent(200, Properties.Resources.DiscordStep2Text);
            builder.CloseElement();
            // Without an application id from the token there is no link, only the hint that a
            // token is needed.
            if (InviteUrl is { } inviteUrl)
            {
                builder.OpenElement(201, "a");
                builder.AddAttribute(202, "title", Properties.Resources.PageHelpHintNavigate);
                builder.AddAttribute(203, "class", "btn btn-secondary");
                builder.AddAttribute(204, "href", inviteUrl);
                builder.AddAttribute(205, "target", "_blank");
                builder.AddAttribute(206, "rel", "noopener noreferrer");
                builder.AddMarkupContent(207, "<span class=\"oi oi-external-link\" aria-hidden=\"true\"></span> ");
                builder.AddContent(208, Properties.Resources.DiscordInviteBot);
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(209, "p");
                builder.AddAttribute(210, "class", "text-muted mb-0");
                builder.AddContent(211, Properties.Resources.DiscordInviteNeedsToken);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();

            // Step 3: the server
            builder.OpenElement(212, "details");
            builder.AddAttribute(213, "class", "card mb-3");
            builder.AddAttribute(214, "open", ServerStepState != StepState.Verified);
            builder.OpenElement(215, "summary");
            builder.AddAttribute(216, "class", "card-header");
            builder.AddContent(217, Properties.Resources.DiscordStep3Title);
            builder.AddContent(218, " ");
            builder.AddContent(219, StepBadge(ServerStepState));
            builder.CloseElement();
            builder.AddMarkupContent(220, "\n    ");
            builder.OpenElement(221, "div");
            builder.AddAttribute(222, "class", "card-body");
            builder.OpenElement(223, "p");
            builder.AddContent(224, Properties.Resources.DiscordStep3Text);
            builder.CloseElement();
            builder.AddMarkupContent(225, "\n        ");
            builder.OpenElement(226, "div");
            builder.AddAttribute(227, "class", "mb-3 col-md-6");
            // The server field has three forms. A managed id shows a read-only hint with the
            // staged id, a bot that lists at least one server gets a select, and every other case
            // gets a free numeric text field.
            if (IsDefinedElsewhere("Bot:GuildId"))
            {
                builder.OpenElement(228, "label");
                builder.AddAttribute(229, "class", "form-label");
                builder.AddContent(230, Properties.Resources.DiscordServer);
                builder.CloseElement();
                builder.AddMarkupContent(231, "\n                ");
                builder.OpenElement(232, "p");
                builder.AddAttribute(233, "class", "form-text");
                builder.AddContent(234, ManagedHint("Bot:GuildId"));
                builder.AddMarkupContent(235, " · ");
                builder.AddContent(236, _serverIdText);
                builder.CloseElement();
            }
            else if (Bot?.GetDiscordServers() is { Count: > 0 } servers)
            {
                builder.OpenElement(237, "label");
                builder.AddAttribute(238, "class", "form-label");
                builder.AddAttribute(239, "for", "discordServer");
                builder.AddContent(240, Properties.Resources.DiscordServer);
                builder.CloseElement();
                builder.AddMarkupContent(241, "\n                ");
                builder.OpenElement(242, "select");
                builder.AddAttribute(243, "id", "discordServer");
                builder.AddAttribute(244, "class", "form-select");
                builder.AddAttribute(245, "value", BindConverter.FormatValue(_serverIdText));
                builder.AddAttribute(246, "onchange", EventCallback.Factory.CreateBinder(this, value => _serverIdText = value!, _serverIdText));
                builder.SetUpdatesAttributeName("value");
                builder.OpenElement(247, "option");
                builder.AddAttribute(248, "value");
                // The empty first option stores a blank id. Its caption differs between a bot that
                // is on exactly one server and one that is on several.
                builder.AddContent(249, servers.Count == 1 ? Properties.Resources.DiscordServerNone : UiText("DiscordChooseServer"));
                builder.CloseElement();
                foreach (var server in servers)
                {
                    builder.OpenElement(250, "option");
                    builder.AddAttribute(251, "value", server.Id);
                    builder.AddContent(252, server.Name);
                    builder.AddContent(253, " (");
                    builder.AddContent(254, server.Id);
                    builder.AddContent(255, ")");
                    builder.CloseElement();
                }

                // A staged id that the bot does not list gets its own option, so the select can
                // still display and keep it instead of falling back to the blank entry.
                if (_serverIdText.Length > 0 && servers.All(server => server.Id.ToString() != _serverIdText))
                {
                    builder.OpenElement(256, "option");
                    builder.AddAttribute(257, "value", _serverIdText);
                    builder.AddContent(258, _serverIdText);
                    builder.CloseElement();
                }

                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(259, "label");
                builder.AddAttribute(260, "class", "form-label");
                builder.AddAttribute(261, "for", "discordServerId");
                builder.AddContent(262, Properties.Resources.DiscordServerId);
                builder.CloseElement();
                builder.AddMarkupContent(263, "\n                ");
                builder.OpenElement(264, "input");
                builder.AddAttribute(265, "id", "discordServerId");
                builder.AddAttribute(266, "type", "text");
                builder.AddAttribute(267, "inputmode", "numeric");
                builder.AddAttribute(268, "class", "form-control font-monospace");
                builder.AddAttribute(269, "value", BindConverter.FormatValue(_serverIdText));
                builder.AddAttribute(270, "onchange", EventCallback.Factory.CreateBinder(this, value => _serverIdText = value!, _serverIdText));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.AddMarkupContent(271, "\n                ");
                builder.OpenElement(272, "p");
                builder.AddAttribute(273, "class", "form-text");
                builder.AddContent(274, Properties.Resources.DiscordServerIdHint);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.AddMarkupContent(275, "\n        ");
            // Shows the TryParseId message recorded under "discordServer" during the last save
            // attempt, if any.
            builder.AddContent(276, FieldError("discordServer"));
            builder.AddMarkupContent(277, "\n        ");
            builder.OpenElement(278, "p");
            builder.AddContent(279, Properties.Resources.DiscordSetUpServerText);
            builder.CloseElement();
            builder.AddMarkupContent(280, "\n        ");
            builder.OpenElement(281, "p");
            builder.AddAttribute(282, "class", "form-text");
            builder.AddContent(283, UiText("DiscordProvisioningChanges"));
            builder.CloseElement();
            // Provisioning and the server check are disabled while changes are unsaved, so this
            // warning explains the disabled buttons.
            if (HasUnsavedChanges)
            {
                builder.OpenElement(284, "p");
                builder.AddAttribute(285, "class", "text-warning");
                builder.AddContent(286, Properties.Resources.DiscordUnsavedChanges);
                builder.CloseElement();
            }

            builder.OpenElement(287, "details");
            builder.AddAttribute(288, "class", "mb-2");
            builder.OpenElement(289, "summary");
            builder.AddContent(290, Properties.Resources.DiscordLayoutPreview);
            builder.CloseElement();
            builder.AddMarkupContent(291, "\n            ");
            builder.OpenElement(292, "ul");
            builder.AddAttribute(293, "class", "mt-2 mb-0");
            builder.OpenElement(294, "li");
            // The preview lists all layout roles, then each layout category with its channels
            // prefixed by "#". When VisibleTo is set, it also names the roles whose Key it
            // contains; keys without a matching role in _layout.Roles are not shown.
            builder.AddContent(295, string.Format(Properties.Resources.DiscordLayoutRoles, Join(_layout.Roles.Select(role => role.Name))));
            builder.CloseElement();
            foreach (var layoutCategory in _layout.Categories)
            {
                builder.OpenElement(296, "li");
                builder.OpenElement(297, "strong");
                builder.AddContent(298, layoutCategory.Name);
                builder.CloseElement();
                builder.AddContent(299, layoutCategory.Channels.Count > 0 ? ": " + Join(layoutCategory.Channels.Select(channel => "#" + channel.Name)) : null);
                if (layoutCategory.VisibleTo.Count > 0)
                {
                    builder.OpenElement(300, "span");
                    builder.AddAttribute(301, "class", "text-muted ms-1");
                    builder.AddContent(302, "(");
                    builder.AddContent(303, string.Format(
                        Properties.Resources.DiscordLayoutVisibleTo,
                        Join(_layout.Roles.Where(role => layoutCategory.VisibleTo.Contains(role.Key)).Select(role => role.Name))));
                    builder.AddContent(304, ")");
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(305, "\n        ");
            builder.OpenElement(306, "button");
            builder.AddAttribute(307, "title", Properties.Resources.PageHelpHintDiscordSetUp);
            builder.AddAttribute(308, "type", "button");
            builder.AddAttribute(309, "class", "btn btn-secondary mb-2");
            // Disabled while a setup runs, while the bot is not connected, or while there are
            // unsaved changes.
            builder.AddAttribute(310, "disabled", _isSettingUp || !IsBotConnected || HasUnsavedChanges);
            builder.AddAttribute(311, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SetUpServerAsync));
            builder.AddMarkupContent(312, "<span class=\"oi oi-wrench\" aria-hidden=\"true\"></span> ");
            builder.AddContent(313, Properties.Resources.DiscordSetUpServer);
            builder.CloseElement();
            if (!IsBotConnected)
            {
                builder.OpenElement(314, "p");
                builder.AddAttribute(315, "class", "form-text");
                builder.AddContent(316, Properties.Resources.DiscordSetUpServerNeedsBot);
                builder.CloseElement();
            }

            // The last setup result lists created, adopted, failed and public items, each only
            // when non-empty. A failure tuple renders as "first (second)".
            if (_setupResult is { } setupResult)
            {
                builder.OpenElement(317, "ul");
                builder.AddAttribute(318, "class", "mb-2");
                if (setupResult.Created.Count > 0)
                {
                    builder.OpenElement(319, "li");
                    builder.AddContent(320, string.Format(Properties.Resources.DiscordSetUpCreated, Join(setupResult.Created)));
                    builder.CloseElement();
                }

                if (setupResult.Adopted.Count > 0)
                {
                    builder.OpenElement(321, "li");
                    builder.AddContent(322, string.Format(Properties.Resources.DiscordSetUpAdopted, Join(setupResult.Adopted)));
                    builder.CloseElement();
                }

                if (setupResult.Failed.Count > 0)
                {
                    builder.OpenElement(323, "li");
                    builder.AddAttribute(324, "class", "text-danger");
                    builder.AddContent(325, string.Format(
                        Properties.Resources.DiscordSetUpFailed,
                        Join(setupResult.Failed.Select(failure => $"{failure.Item1} ({failure.Item2})"))));
                    builder.CloseElement();
                }

                if (setupResult.PublicCategories.Count > 0)
                {
                    builder.OpenElement(326, "li");
                    builder.AddAttribute(327, "class", "text-warning");
                    builder.AddContent(328, string.Format(Properties.Resources.DiscordSetUpPublic, Join(setupResult.PublicCategories)));
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.AddMarkupContent(329, "\n            ");
                builder.OpenElement(330, "p");
                builder.AddContent(331, Properties.Resources.DiscordSetUpRoleHint);
                builder.CloseElement();
            }

            builder.OpenElement(332, "p");
            builder.AddContent(333, Properties.Resources.DiscordCheckServerText);
            builder.CloseElement();
            builder.AddMarkupContent(334, "\n        ");
            builder.OpenElement(335, "button");
            builder.AddAttribute(336, "title", Properties.Resources.PageHelpHintCheck);
            builder.AddAttribute(337, "type", "button");
            builder.AddAttribute(338, "class", "btn btn-secondary mb-2");
            // Disabled while a check runs, while the bot is not connected, or while there are
            // unsaved changes.
            builder.AddAttribute(339, "disabled", IsCheckingServer || !IsBotConnected || HasUnsavedChanges);
            builder.AddAttribute(340, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CheckServerAsync));
            builder.AddMarkupContent(341, "<span class=\"oi oi-check\" aria-hidden=\"true\"></span> ");
            builder.AddContent(342, Properties.Resources.DiscordCheckServer);
            builder.CloseElement();
            // Check results are hidden while there are unsaved changes. The stored result itself
            // stays until InvalidateChecks runs.
            if (!HasUnsavedChanges && _serverCheck is { } serverCheck)
            {
                builder.OpenElement(343, "p");
                builder.AddAttribute(344, "class", "mb-1");
                builder.AddContent(345, string.Format(Properties.Resources.DiscordCheckServerName, serverCheck.ServerName));
                builder.CloseElement();
                builder.AddMarkupContent(346, "\n            ");
                builder.OpenElement(347, "ul");
                builder.AddAttribute(348, "class", "mb-0");
                if (serverCheck.MissingPermissions.Count == 0)
                {
                    builder.OpenElement(349, "li");
                    builder.AddAttribute(350, "class", "text-success");
                    builder.AddContent(351, Properties.Resources.DiscordCheckPermissionsOk);
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(352, "li");
                    builder.AddAttribute(353, "class", "text-danger");
                    builder.AddContent(354, string.Format(Properties.Resources.DiscordCheckPermissionsMissing, Join(serverCheck.MissingPermissions)));
                    builder.CloseElement();
                }

                builder.OpenElement(355, "li");
                // The linked role shows success only for DiscordRoleState.Ok. Every other state
                // renders in red with its text from LinkedRoleText.
                builder.AddAttribute(356, "class", serverCheck.LinkedRole == DiscordRoleState.Ok ? "text-success" : "text-danger");
                builder.AddContent(357, LinkedRoleText(serverCheck.LinkedRole));
                builder.CloseElement();
                if (serverCheck.CategoriesWithoutChannel.Count == 0)
                {
                    builder.OpenElement(358, "li");
                    builder.AddAttribute(359, "class", "text-success");
                    builder.AddContent(360, Properties.Resources.DiscordCheckChannelsOk);
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(361, "li");
                    builder.AddAttribute(362, "class", "text-warning");
                    builder.AddContent(363, string.Format(Properties.Resources.DiscordCheckChannelsMissing, Join(serverCheck.CategoriesWithoutChannel)));
                    builder.CloseElement();
                }

                builder.OpenElement(364, "li");
                builder.AddAttribute(365, "class", serverCheck.HasStatusChannel ? "text-success" : "text-warning");
                builder.AddContent(366, serverCheck.HasStatusChannel ? Properties.Resources.DiscordCheckStatusChannelOk : Properties.Resources.DiscordCheckStatusChannelMissing);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        // Step 4: the notifications
        builder.OpenElement(367, "div");
        builder.AddAttribute(368, "class", "card mb-3");
        builder.OpenElement(369, "div");
        builder.AddAttribute(370, "class", "card-header");
        builder.AddContent(371, Properties.Resources.DiscordStep4Title);
        builder.AddContent(372, " ");
        builder.AddContent(373, StepBadge(NotificationsStepState));
        builder.CloseElement();
        builder.AddMarkupContent(374, "\n    ");
        builder.OpenElement(375, "div");
        builder.AddAttribute(376, "class", "card-body");
        if (UsesBot)
        {
            builder.OpenElement(377, "p");
            builder.AddContent(378, Properties.Resources.DiscordStep4Text);
            builder.CloseElement();
        }

        // The webhook explanation changes with the mode: in bot mode webhooks are described as the
        // fallback, in webhook mode as the only route.
        if (ShowsWebhooks)
        {
            builder.OpenElement(379, "p");
            builder.AddContent(380, UsesBot ? Properties.Resources.DiscordStep4WebhookFallbackText : Properties.Resources.DiscordStep4WebhookText);
            builder.CloseElement();
        }

        // In bot mode a checkbox can reveal the webhook column. The column is shown anyway when
        // webhooks are saved or managed elsewhere, as ShowsWebhooks decides.
        if (UsesBot)
        {
            builder.OpenElement(381, "div");
            builder.AddAttribute(382, "class", "form-check mb-2");
            builder.OpenElement(383, "input");
            builder.AddAttribute(384, "id", "discordShowWebhooks");
            builder.AddAttribute(385, "type", "checkbox");
            builder.AddAttribute(386, "class", "form-check-input");
            builder.AddAttribute(387, "checked", ShowWebhookEditor);
            builder.AddAttribute(388, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetWebhookEditorVisible(e.Value is true)));
            builder.CloseElement();
            builder.AddMarkupContent(389, "\n                ");
            builder.OpenElement(390, "label");
            builder.AddAttribute(391, "for", "discordShowWebhooks");
            builder.AddAttribute(392, "class", "form-check-label");
            builder.AddContent(393, UiText("DiscordShowWebhookFallbacks"));
            builder.CloseElement();
            builder.CloseElement();
        }

        if (HasUnsavedChanges)
        {
            builder.OpenElement(394, "p");
            builder.AddAttribute(395, "class", "text-warning");
            builder.AddContent(396, Properties.Resources.DiscordUnsavedChanges);
            builder.CloseElement();
        }

        builder.OpenElement(397, "div");
        builder.AddAttribute(398, "class", "table-responsive");
        builder.OpenElement(399, "table");
        builder.AddAttribute(400, "class", "table table-sm align-middle");
        builder.OpenElement(401, "thead");
        builder.OpenElement(402, "tr");
        builder.OpenElement(403, "th");
        builder.AddContent(404, Properties.Resources.DiscordCategory);
        builder.CloseElement();
        // The header cells follow the same UsesBot and ShowsWebhooks conditions as the row cells
        // below. Changing one condition without the other misaligns the table.
        if (UsesBot)
        {
            builder.OpenElement(405, "th");
            builder.AddContent(406, Properties.Resources.DiscordChannelId);
            builder.CloseElement();
        }

        if (ShowsWebhooks)
        {
            builder.OpenElement(407, "th");
            builder.AddContent(408, Properties.Resources.DiscordWebhookUrl);
            builder.CloseElement();
        }

        builder.OpenElement(409, "th");
        builder.AddContent(410, Properties.Resources.DiscordTest);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(411, "\n            ");
        builder.OpenElement(412, "tbody");
        foreach (var category in Categories)
        {
            builder.OpenElement(413, "tr");
            builder.OpenElement(414, "td");
            builder.OpenElement(415, "div");
            builder.AddAttribute(416, "class", "form-check");
            builder.OpenElement(417, "input");
            builder.AddAttribute(418, "id", $"discordEnabled-{category}");
            builder.AddAttribute(419, "type", "checkbox");
            builder.AddAttribute(420, "class", "form-check-input");
            // The checkbox reflects the staged DisabledNotifications list; a category absent from
            // it is enabled. It is disabled when that list is managed elsewhere.
            builder.AddAttribute(421, "checked", !settings.DisabledNotifications.Contains(category));
            builder.AddAttribute(422, "disabled", IsDefinedElsewhere("DisabledNotifications"));
            builder.AddAttribute(423, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetCategoryEnabled(category, e.Value is true)));
            builder.CloseElement();
            builder.AddMarkupContent(424, "\n                            ");
            builder.OpenElement(425, "label");
            builder.AddAttribute(426, "for", $"discordEnabled-{category}");
            builder.AddAttribute(427, "class", "form-check-label fw-semibold");
            builder.AddContent(428, UiText($"DiscordCategoryName_{category}"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(429, "\n                        ");
            builder.OpenElement(430, "span");
            builder.AddAttribute(431, "class", "text-muted small");
            builder.AddContent(432, CategoryText(category));
            builder.CloseElement();
            // Only the Staff category carries the extra privacy warning.
            if (category == DiscordChannelCategory.Staff)
            {
                builder.OpenElement(433, "div");
                builder.AddAttribute(434, "class", "small text-warning");
                builder.AddContent(435, UiText("DiscordStaffPrivacy"));
                builder.CloseElement();
            }

            builder.OpenElement(436, "div");
            builder.AddAttribute(437, "class", "small");
            // RouteText shows where a message for this category goes under the applied integration
            // settings, not under the staged form.
            builder.AddContent(438, RouteText(category));
            builder.CloseElement();
            // Source event toggles show only when publisher settings were loaded and the category
            // has at least one publisher option. Each toggle writes into _publisherSettings
            // through DiscordPublisherOptions.
            if (_publisherSettings is not null && DiscordPublisherOptions.GetOptions(category).Any())
            {
                builder.OpenElement(439, "details");
                builder.AddAttribute(440, "class", "mt-1 small");
                builder.OpenElement(441, "summary");
                builder.AddContent(442, UiText("DiscordSourceEvents"));
                builder.CloseElement();
                foreach (var option in DiscordPublisherOptions.GetOptions(category))
                {
                    builder.OpenElement(443, "div");
                    builder.AddAttribute(444, "class", "form-check");
                    builder.OpenElement(445, "input");
                    builder.AddAttribute(446, "id", "discordPublish-" + option);
                    builder.AddAttribute(447, "type", "checkbox");
                    builder.AddAttribute(448, "class", "form-check-input");
                    builder.AddAttribute(449, "checked", PublisherFlag(option));
                    builder.AddAttribute(450, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetPublisherFlag(option, e.Value is true)));
                    builder.CloseElement();
                    builder.AddMarkupContent(451, "\n                                        ");
                    builder.OpenElement(452, "label");
                    builder.AddAttribute(453, "class", "form-check-label");
                    builder.AddAttribute(454, "for", "discordPublish-" + option);
                    builder.AddContent(455, DiscordPublisherOptions.GetLabel(option));
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.CloseElement();

            if (UsesBot)
            {
                builder.OpenElement(456, "td");
                // A managed channel shows the hint plus the staged id text taken from the loaded
                // settings.
                if (IsDefinedElsewhere($"Bot:Channels:{category}"))
                {
                    builder.OpenElement(457, "span");
                    builder.AddAttribute(458, "class", "form-text");
                    builder.AddContent(459, ManagedHint($"Bot:Channels:{category}"));
                    builder.AddMarkupContent(460, " · ");
                    builder.AddContent(461, _channelIdTexts.GetValueOrDefault(category));
                    builder.CloseElement();
                }
                else
                {
                    // Missing text counts as blank, which selects the default option or leaves the
                    // input empty.
                    var channelIdText = _channelIdTexts.GetValueOrDefault(category) ?? string.Empty;
                    var textChannels = TextChannels;
                    // With known text channels a select is offered. It uses a plain change
                    // callback that stores the option value as text. The matching option is marked
                    // selected by comparing the id's string form with the staged text.
                    if (textChannels is { Count: > 0 })
                    {
                        builder.OpenElement(462, "select");
                        builder.AddAttribute(463, "class", "form-select form-select-sm");
                        builder.AddAttribute(464, "aria-label", UiText($"DiscordCategoryName_{category}") + ": " + Properties.Resources.DiscordChannelId);
                        builder.AddAttribute(465, "value", channelIdText);
                        builder.AddAttribute(466, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => { _channelIdTexts[category] = e.Value?.ToString() ?? string.Empty; }));
                        builder.OpenElement(467, "option");
                        builder.AddAttribute(468, "value");
                        builder.AddContent(469, DefaultChannelText(category));
                        builder.CloseElement();
                        foreach (var textChannel in textChannels)
                        {
                            builder.OpenElement(470, "option");
                            builder.AddAttribute(471, "value", textChannel.Id);
                            builder.AddAttribute(472, "selected", textChannel.Id.ToString() == channelIdText);
                            builder.AddContent(473, "#");
                            builder.AddContent(474, textChannel.Name);
                            builder.AddContent(475, textChannel.CategoryName is { } categoryName ? " (" + categoryName + ")" : null);
                            builder.CloseElement();
                        }

                        // An id that the bot does not list, such as a channel it cannot see, is
                        // kept as an extra selected option, so it is neither hidden nor lost on
                        // the next change.
                        if (channelIdText.Length > 0 && textChannels.All(textChannel => textChannel.Id.ToString() != channelIdText))
                        {
                            builder.OpenElement(476, "option");
                            builder.AddAttribute(477, "value", channelIdText);
                            builder.AddAttribute(478, "selected");
                            builder.AddContent(479, channelIdText);
                            builder.CloseElement();
                        }

                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(480, "input");
                        builder.AddAttribute(481, "type", "text");
                        builder.AddAttribute(482, "inputmode", "numeric");
                        builder.AddAttribute(483, "class", "form-control form-control-sm");
                        builder.AddAttribute(484, "aria-label", UiText($"DiscordCategoryName_{category}") + ": " + Properties.Resources.DiscordChannelId);
                        // The placeholder names the layout channel that carries this category by
                        // default, taken from DefaultChannelText.
                        builder.AddAttribute(485, "placeholder", DefaultChannelText(category));
                        builder.AddAttribute(486, "value", channelIdText);
                        builder.AddAttribute(487, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => { _channelIdTexts[category] = e.Value?.ToString() ?? string.Empty; }));
                        builder.CloseElement();
                    }
                }

                // TryReadChannelInputs stores parse errors for this row under "discordChannel-"
                // plus the category name.
                builder.AddContent(488, FieldError($"discordChannel-{category}"));
                builder.CloseElement();
            }

            if (ShowsWebhooks)
            {
                builder.OpenElement(489, "td");
                if (IsDefinedElsewhere($"Webhooks:{category}"))
                {
                    builder.OpenElement(490, "span");
                    builder.AddAttribute(491, "class", "form-text");
                    builder.AddContent(492, ManagedHint($"Webhooks:{category}"));
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(493, "div");
                    builder.AddAttribute(494, "class", "input-group input-group-sm");
                    builder.OpenElement(495, "input");
                    builder.AddAttribute(496, "type", "password");
                    builder.AddAttribute(497, "class", "form-control");
                    builder.AddAttribute(498, "autocomplete", "off");
                    builder.AddAttribute(499, "aria-label", UiText($"DiscordCategoryName_{category}") + ": " + Properties.Resources.DiscordWebhookUrl);
                    // The saved webhook URL is never shown. The placeholder marks that one exists,
                    // and the value holds only what was typed in this session.
                    builder.AddAttribute(500, "placeholder", settings.Webhooks.ContainsKey(category) ? Properties.Resources.DiscordSecretSet : null);
                    builder.AddAttribute(501, "value", _newWebhooks.GetValueOrDefault(category));
                    builder.AddAttribute(502, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => { _newWebhooks[category] = e.Value?.ToString() ?? string.Empty; }));
                    builder.CloseElement();
                    if (settings.Webhooks.ContainsKey(category))
                    {
                        builder.OpenElement(503, "button");
                        builder.AddAttribute(504, "title", Properties.Resources.PageHelpHintDelete);
                        builder.AddAttribute(505, "type", "button");
                        builder.AddAttribute(506, "class", "btn btn-outline-danger");
                        // Removal drops the category from the staged Webhooks and from the typed
                        // URLs; it takes effect on save.
                        builder.AddAttribute(507, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveWebhook(category)));
                        builder.AddContent(508, Properties.Resources.Remove);
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.OpenElement(509, "td");
            builder.OpenElement(510, "button");
            builder.AddAttribute(511, "title", Properties.Resources.PageHelpHintTest);
            builder.AddAttribute(512, "type", "button");
            builder.AddAttribute(513, "class", "btn btn-sm btn-outline-secondary");
            // A test is blocked while one already runs for this category, while there are unsaved
            // changes, or when the category is disabled in the staged settings.
            builder.AddAttribute(514, "disabled", _runningTests.Contains(category) || HasUnsavedChanges || settings.DisabledNotifications.Contains(category));
            builder.AddAttribute(515, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => TestAsync(category)));
            builder.AddContent(516, Properties.Resources.DiscordTest);
            builder.CloseElement();
            if (!HasUnsavedChanges && _testResults.GetValueOrDefault(category) is { } testResult)
            {
                builder.OpenElement(517, "div");
                builder.AddAttribute(518, "role", "status");
                // IsSent counts NotConnected as well as Sent, so both render in the success color.
                builder.AddAttribute(519, "class", "small " + (IsSent(testResult) ? "text-success" : "text-danger"));
                builder.AddContent(520, TestResultText(testResult));
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(521, "\n        ");
        builder.OpenElement(522, "p");
        builder.AddAttribute(523, "class", "form-text");
        builder.AddContent(524, Properties.Resources.DiscordTestHint);
        builder.AddContent(525, " ");
        builder.AddContent(526, UiText("DiscordDeliveryOnly"));
        builder.CloseElement();
        if (!HasUnsavedChanges && LastCheckedAt is { } lastCheckedAt)
        {
            builder.OpenElement(527, "p");
            builder.AddAttribute(528, "class", "form-text");
            // The "u" format gives a sortable universal time string ending in "Z" that does not
            // depend on culture.
            builder.AddContent(529, UiText("DiscordLastChecked", lastCheckedAt.ToString("u")));
            builder.CloseElement();
        }

        if (_publisherSettings is not null)
        {
            builder.OpenElement(530, "details");
            builder.AddAttribute(531, "class", "mb-3");
            builder.OpenElement(532, "summary");
            builder.AddContent(533, UiText("DiscordEventFilters"));
            builder.CloseElement();
            builder.AddMarkupContent(534, "\n                ");
            builder.OpenElement(535, "div");
            builder.AddAttribute(536, "class", "row mt-2");
            builder.OpenElement(537, "div");
            builder.AddAttribute(538, "class", "col-md-4 mb-2");
            builder.OpenElement(539, "label");
            builder.AddAttribute(540, "class", "form-label");
            builder.AddAttribute(541, "for", "discordBosses");
            builder.AddContent(542, DiscordPublisherOptions.GetLabel("BossMonsterNumbers"));
            builder.CloseElement();
            builder.OpenElement(543, "input");
            builder.AddAttribute(544, "id", "discordBosses");
            builder.AddAttribute(545, "class", "form-control");
            // The three filter fields hold comma separated lists that TryApplyPublisherInputs
            // parses on save; their labels come from DiscordPublisherOptions.
            builder.AddAttribute(546, "value", BindConverter.FormatValue(_bossMonsterNumbersText));
            builder.AddAttribute(547, "onchange", EventCallback.Factory.CreateBinder(this, value => _bossMonsterNumbersText = value!, _bossMonsterNumbersText));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(548, "\n                    ");
            builder.OpenElement(549, "div");
            builder.AddAttribute(550, "class", "col-md-4 mb-2");
            builder.OpenElement(551, "label");
            builder.AddAttribute(552, "class", "form-label");
            builder.AddAttribute(553, "for", "discordLevels");
            builder.AddContent(554, DiscordPublisherOptions.GetLabel("LevelMilestones"));
            builder.CloseElement();
            builder.OpenElement(555, "input");
            builder.AddAttribute(556, "id", "discordLevels");
            builder.AddAttribute(557, "class", "form-control");
            builder.AddAttribute(558, "value", BindConverter.FormatValue(_levelMilestonesText));
            builder.AddAttribute(559, "onchange", EventCallback.Factory.CreateBinder(this, value => _levelMilestonesText = value!, _levelMilestonesText));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(560, "\n                    ");
            builder.OpenElement(561, "div");
            builder.AddAttribute(562, "class", "col-md-4 mb-2");
            builder.OpenElement(563, "label");
            builder.AddAttribute(564, "class", "form-label");
            builder.AddAttribute(565, "for", "discordMasterLevels");
            builder.AddContent(566, DiscordPublisherOptions.GetLabel("MasterLevelMilestones"));
            builder.CloseElement();
            builder.OpenElement(567, "input");
            builder.AddAttribute(568, "id", "discordMasterLevels");
            builder.AddAttribute(569, "class", "form-control");
            builder.AddAttribute(570, "value", BindConverter.FormatValue(_masterLevelMilestonesText));
            builder.AddAttribute(571, "onchange", EventCallback.Factory.CreateBinder(this, value => _masterLevelMilestonesText = value!, _masterLevelMilestonesText));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(572, "\n                ");
            builder.OpenElement(573, "p");
            builder.AddAttribute(574, "class", "form-text");
            builder.AddContent(575, UiText("DiscordFilterHint"));
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(576, "button");
        builder.AddAttribute(577, "title", Properties.Resources.PageHelpHintTest);
        builder.AddAttribute(578, "type", "button");
        builder.AddAttribute(579, "class", "btn btn-secondary mb-3");
        // Test all is blocked while any single test runs or while there are unsaved changes.
        builder.AddAttribute(580, "disabled", _runningTests.Count > 0 || HasUnsavedChanges);
        builder.AddAttribute(581, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, TestAllAsync));
        builder.AddMarkupContent(582, "<span class=\"oi oi-check\" aria-hidden=\"true\"></span> ");
        builder.AddContent(583, Properties.Resources.DiscordTestAll);
        builder.CloseElement();
        builder.AddMarkupContent(584, "\n        ");
        builder.OpenElement(585, "div");
        builder.AddAttribute(586, "class", "row");
        builder.OpenElement(587, "div");
        builder.AddAttribute(588, "class", "mb-3 col-md-3");
        builder.OpenElement(589, "label");
        builder.AddAttribute(590, "class", "form-label");
        builder.AddAttribute(591, "for", "discordLanguage");
        builder.AddContent(592, Properties.Resources.DiscordLanguage);
        builder.CloseElement();
        builder.AddMarkupContent(593, "\n                ");
        builder.OpenElement(594, "select");
        builder.AddAttribute(595, "id", "discordLanguage");
        builder.AddAttribute(596, "class", "form-select");
        builder.AddAttribute(597, "disabled", IsDefinedElsewhere("Language"));
        builder.AddAttribute(598, "value", BindConverter.FormatValue(settings.Language));
        // Language binds straight into the loaded settings object. A change is staged there and
        // picked up by SerializeInputs without a separate text field.
        builder.AddAttribute(599, "onchange", EventCallback.Factory.CreateBinder(this, value => settings.Language = value!, settings.Language));
        builder.SetUpdatesAttributeName("value");
        foreach (var (value, label) in Languages)
        {
            builder.OpenElement(600, "option");
            builder.AddAttribute(601, "value", value);
            builder.AddContent(602, label);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(603, "\n            ");
        builder.OpenElement(604, "div");
        builder.AddAttribute(605, "class", "mb-3 col-md-9");
        builder.OpenElement(606, "label");
        builder.AddAttribute(607, "class", "form-label");
        builder.AddAttribute(608, "for", "discordEventServers");
        builder.AddContent(609, Properties.Resources.DiscordEventAnnouncingServers);
        builder.CloseElement();
        builder.AddMarkupContent(610, "\n                ");
        builder.OpenElement(611, "input");
        builder.AddAttribute(612, "id", "discordEventServers");
        builder.AddAttribute(613, "type", "text");
        builder.AddAttribute(614, "class", "form-control font-monospace");
        // Disabled when the server list is managed elsewhere; otherwise the text is parsed as
        // bytes on save.
        builder.AddAttribute(615, "disabled", IsDefinedElsewhere("EventAnnouncingServerIds"));
        builder.AddAttribute(616, "value", BindConverter.FormatValue(_eventServerIdsText));
        builder.AddAttribute(617, "onchange", EventCallback.Factory.CreateBinder(this, value => _eventServerIdsText = value!, _eventServerIdsText));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.AddMarkupContent(618, "\n                ");
        builder.OpenElement(619, "p");
        builder.AddAttribute(620, "class", "form-text");
        builder.AddContent(621, Properties.Resources.DiscordEventAnnouncingServersHint);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        if (UsesBot)
        {
            // Step 5: the chat bridge
            builder.OpenElement(622, "details");
            builder.AddAttribute(623, "class", "card mb-3");
            builder.OpenElement(624, "summary");
            builder.AddAttribute(625, "class", "card-header");
            builder.AddContent(626, Properties.Resources.DiscordStep5Title);
            builder.CloseElement();
            builder.AddMarkupContent(627, "\n    ");
            builder.OpenElement(628, "div");
            builder.AddAttribute(629, "class", "card-body");
            builder.OpenElement(630, "p");
            builder.AddContent(631, Properties.Resources.DiscordStep5Text);
            builder.CloseElement();
            builder.AddMarkupContent(632, "\n        ");
            builder.OpenElement(633, "div");
            builder.AddAttribute(634, "class", "form-check mb-2");
            builder.OpenElement(635, "input");
            builder.AddAttribute(636, "id", "discordPublishChat");
            builder.AddAttribute(637, "type", "checkbox");
            builder.AddAttribute(638, "class", "form-check-input");
            // The chat publishing flag lives in the publisher settings, not the Discord settings,
            // so SavePublisherSettingsAsync is what saves it.
            builder.AddAttribute(639, "checked", PublisherFlag("PublishChatMessages"));
            builder.AddAttribute(640, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetPublisherFlag("PublishChatMessages", e.Value is true)));
            builder.CloseElement();
            builder.AddMarkupContent(641, "\n            ");
            builder.OpenElement(642, "label");
            builder.AddAttribute(643, "for", "discordPublishChat");
            builder.AddAttribute(644, "class", "form-check-label");
            builder.AddContent(645, DiscordPublisherOptions.GetLabel("PublishChatMessages"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(646, "\n        ");
            builder.OpenElement(647, "p");
            builder.AddAttribute(648, "class", "small");
            builder.AddContent(649, UiText("DiscordChatSetup"));
            builder.CloseElement();
            builder.AddMarkupContent(650, "\n        ");
            // Fixed markup listing the chat commands in order. The angle brackets are escaped
            // because this text is inserted as raw HTML.
            builder.AddMarkupContent(651, "<p><code>/discord link</code> → <code>/link &lt;code&gt;</code> → <code>/guildchat create</code> / <code>/guildchat bind</code></p>\n        ");
            builder.OpenElement(652, "div");
            builder.AddAttribute(653, "class", "row");
            builder.OpenElement(654, "div");
            builder.AddAttribute(655, "class", "mb-3 col-md-6");
            builder.OpenElement(656, "label");
            builder.AddAttribute(657, "class", "form-label");
            builder.AddAttribute(658, "for", "discordBindingMode");
            builder.AddContent(659, Properties.Resources.DiscordBindingMode);
            builder.CloseElement();
            builder.AddMarkupContent(660, "\n                ");
            builder.OpenElement(661, "select");
            builder.AddAttribute(662, "id", "discordBindingMode");
            builder.AddAttribute(663, "class", "form-select");
            builder.AddAttribute(664, "disabled", IsDefinedElsewhere("Bot:ChatBridge:BindingMode"));
            builder.AddAttribute(665, "value", BindConverter.FormatValue(settings.Bot.ChatBridge.BindingMode));
            // The typed binder converts the option value back to DiscordGuildChatBindingMode. Each
            // enum value gets an option labelled through BindingModeText.
            builder.AddAttribute(666, "onchange", EventCallback.Factory.CreateBinder<DiscordGuildChatBindingMode>(this, value => settings.Bot.ChatBridge.BindingMode = value, settings.Bot.ChatBridge.BindingMode));
            builder.SetUpdatesAttributeName("value");
            foreach (var mode in Enum.GetValues<DiscordGuildChatBindingMode>())
            {
                builder.OpenElement(667, "option");
                builder.AddAttribute(668, "value", mode);
                builder.AddContent(669, BindingModeText(mode));
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(670, "\n            ");
            builder.OpenElement(671, "div");
            builder.AddAttribute(672, "class", "mb-3 col-md-6");
            builder.OpenElement(673, "label");
            builder.AddAttribute(674, "class", "form-label");
            builder.AddAttribute(675, "for", "discordAllowedServers");
            builder.AddContent(676, Properties.Resources.DiscordAllowedServers);
            builder.CloseElement();
            builder.AddMarkupContent(677, "\n                ");
            builder.OpenElement(678, "input");
            builder.AddAttribute(679, "id", "discordAllowedServers");
            builder.AddAttribute(680, "type", "text");
            builder.AddAttribute(681, "class", "form-control font-monospace");
            builder.AddAttribute(682, "disabled", IsDefinedElsewhere("Bot:ChatBridge:AllowedDiscordServerIds"));
            builder.AddAttribute(683, "value", BindConverter.FormatValue(_allowedServerIdsText));
            builder.AddAttribute(684, "onchange", EventCallback.Factory.CreateBinder(this, value => _allowedServerIdsText = value!, _allowedServerIdsText));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(685, "\n                ");
            builder.OpenElement(686, "p");
            builder.AddAttribute(687, "class", "form-text");
            builder.AddContent(688, Properties.Resources.DiscordAllowedServersHint);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(689, "\n        ");
            builder.OpenElement(690, "div");
            builder.AddAttribute(691, "class", "form-check mb-1");
            builder.OpenElement(692, "input");
            builder.AddAttribute(693, "id", "discordAutoCreateChannels");
            builder.AddAttribute(694, "type", "checkbox");
            builder.AddAttribute(695, "class", "form-check-input");
            builder.AddAttribute(696, "disabled", IsDefinedElsewhere("Bot:ChatBridge:AutoCreateHostedChannels"));
            builder.AddAttribute(697, "checked", BindConverter.FormatValue(settings.Bot.ChatBridge.AutoCreateHostedChannels));
            builder.AddAttribute(698, "onchange", EventCallback.Factory.CreateBinder(this, value => settings.Bot.ChatBridge.AutoCreateHostedChannels = value, settings.Bot.ChatBridge.AutoCreateHostedChannels));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.AddMarkupContent(699, "\n            ");
            builder.OpenElement(700, "label");
            builder.AddAttribute(701, "class", "form-check-label");
            builder.AddAttribute(702, "for", "discordAutoCreateChannels");
            builder.AddContent(703, Properties.Resources.DiscordAutoCreateHostedChannels);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(704, "\n        ");
            builder.OpenElement(705, "p");
            builder.AddAttribute(706, "class", "form-text");
            builder.AddContent(707, Properties.Resources.DiscordAutoCreateHostedChannelsHint);
            builder.CloseElement();
            builder.AddMarkupContent(708, "\n        ");
            builder.OpenElement(709, "div");
            builder.AddAttribute(710, "class", "form-check mb-1");
            builder.OpenElement(711, "input");
            builder.AddAttribute(712, "id", "discordReadMessages");
            builder.AddAttribute(713, "type", "checkbox");
            builder.AddAttribute(714, "class", "form-check-input");
            builder.AddAttribute(715, "disabled", IsDefinedElsewhere("Bot:ChatBridge:ReadMessages"));
            builder.AddAttribute(716, "checked", BindConverter.FormatValue(settings.Bot.ChatBridge.ReadMessages));
            builder.AddAttribute(717, "onchange", EventCallback.Factory.CreateBinder(this, value => settings.Bot.ChatBridge.ReadMessages = value, settings.Bot.ChatBridge.ReadMessages));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.AddMarkupContent(718, "\n            ");
            builder.OpenElement(719, "label");
            builder.AddAttribute(720, "class", "form-check-label");
            builder.AddAttribute(721, "for", "discordReadMessages");
            builder.AddContent(722, UiText("DiscordForwardNormalMessages"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(723, "\n        ");
            builder.OpenElement(724, "p");
            builder.AddAttribute(725, "class", "form-text");
            builder.AddContent(726, Properties.Resources.DiscordReadMessagesHint);
            builder.CloseElement();
            builder.AddMarkupContent(727, "\n        ");
            builder.OpenElement(728, "div");
            builder.AddAttribute(729, "class", "row");
            builder.OpenElement(730, "div");
            builder.AddAttribute(731, "class", "mb-3 col-md-6");
            builder.OpenElement(732, "label");
            builder.AddAttribute(733, "class", "form-label");
            builder.AddAttribute(734, "for", "discordMessageLength");
            builder.AddContent(735, Properties.Resources.DiscordMaximumMessageLength);
            builder.CloseElement();
            builder.AddMarkupContent(736, "\n                ");
            builder.OpenElement(737, "input");
            builder.AddAttribute(738, "id", "discordMessageLength");
            builder.AddAttribute(739, "type", "number");
            builder.AddAttribute(740, "min", "1");
            builder.AddAttribute(741, "class", "form-control");
            builder.AddAttribute(742, "disabled", IsDefinedElsewhere("Bot:ChatBridge:MaximumMessageLength"));
            // Numeric fields format and parse with the invariant culture, so digits do not depend
            // on the user's culture. Values below 1 are rejected by ValidateMinimum on save; the
            // min attribute is only a browser hint.
            builder.AddAttribute(743, "value", BindConverter.FormatValue(settings.Bot.ChatBridge.MaximumMessageLength, CultureInfo.InvariantCulture));
            builder.AddAttribute(744, "onchange", EventCallback.Factory.CreateBinder(this, value => settings.Bot.ChatBridge.MaximumMessageLength = value, settings.Bot.ChatBridge.MaximumMessageLength, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(745, "\n                ");
            builder.AddContent(746, FieldError("discordMessageLength"));
            builder.CloseElement();
            builder.AddMarkupContent(747, "\n            ");
            builder.OpenElement(748, "div");
            builder.AddAttribute(749, "class", "mb-3 col-md-6");
            builder.OpenElement(750, "label");
            builder.AddAttribute(751, "class", "form-label");
            builder.AddAttribute(752, "for", "discordMessagesPerMinute");
            builder.AddContent(753, Properties.Resources.DiscordMaximumMessagesPerMinute);
            builder.CloseElement();
            builder.AddMarkupContent(754, "\n                ");
            builder.OpenElement(755, "input");
            builder.AddAttribute(756, "id", "discordMessagesPerMinute");
            builder.AddAttribute(757, "type", "number");
            builder.AddAttribute(758, "min", "1");
            builder.AddAttribute(759, "class", "form-control");
            builder.AddAttribute(760, "disabled", IsDefinedElsewhere("Bot:ChatBridge:MaximumMessagesPerMinute"));
            builder.AddAttribute(761, "value", BindConverter.FormatValue(settings.Bot.ChatBridge.MaximumMessagesPerMinute, CultureInfo.InvariantCulture));
            builder.AddAttribute(762, "onchange", EventCallback.Factory.CreateBinder(this, value => settings.Bot.ChatBridge.MaximumMessagesPerMinute = value, settings.Bot.ChatBridge.MaximumMessagesPerMinute, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(763, "\n                ");
            builder.AddContent(764, FieldError("discordMessagesPerMinute"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(765, "\n        ");
            builder.OpenElement(766, "h2");
            builder.AddAttribute(767, "class", "h6 mt-2");
            builder.AddContent(768, Properties.Resources.DiscordChatBindings);
            builder.CloseElement();
            builder.AddMarkupContent(769, "\n        ");
            builder.OpenElement(770, "p");
            builder.AddAttribute(771, "class", "form-text");
            // Binding removal is applied to the bot at once and is not part of the staged save.
            builder.AddContent(772, UiText("DiscordBindingRemovalImmediate"));
            builder.CloseElement();
            // A pending removal shows a confirmation. Confirming awaits RemoveChatBindingAsync,
            // which reloads the list, and then clears the pending id; cancelling only clears the
            // id.
            if (_bindingToRemove is { } removingBinding)
            {
                builder.OpenElement(773, "div");
                builder.AddAttribute(774, "class", "alert alert-warning");
                builder.AddAttribute(775, "role", "alertdialog");
                builder.AddAttribute(776, "aria-label", UiText("DiscordUnbindChat"));
                builder.OpenElement(777, "p");
                builder.AddContent(778, UiText("DiscordConfirmUnbind"));
                builder.CloseElement();
                builder.AddMarkupContent(779, "\n                ");
                builder.OpenElement(780, "button");
                builder.AddAttribute(781, "title", Properties.Resources.PageHelpHintDelete);
                builder.AddAttribute(782, "class", "btn btn-danger btn-sm");
                builder.AddAttribute(783, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
                {
                    await RemoveChatBindingAsync(removingBinding);
                    _bindingToRemove = null;
                }));
                builder.AddContent(784, UiText("DiscordUnbindChat"));
                builder.CloseElement();
                builder.AddMarkupContent(785, "\n                ");
                builder.OpenElement(786, "button");
                builder.AddAttribute(787, "title", Properties.Resources.PageHelpHintCancel);
                builder.AddAttribute(788, "class", "btn btn-secondary btn-sm");
                builder.AddAttribute(789, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _bindingToRemove = null; }));
                builder.AddContent(790, Properties.Resources.Cancel);
                builder.CloseElement();
                builder.CloseElement();
            }

            // Null bindings mean the bot was not connected or loading failed. An empty list means
            // there are none.
            var chatBindings = _chatBindings;
            if (chatBindings is null)
            {
                builder.OpenElement(791, "p");
                builder.AddAttribute(792, "class", "form-text");
                builder.AddContent(793, Properties.Resources.DiscordChatBindingsNeedBot);
                builder.CloseElement();
            }
            else if (chatBindings.Count == 0)
            {
                builder.OpenElement(794, "p");
                builder.AddAttribute(795, "class", "form-text");
                builder.AddContent(796, Properties.Resources.DiscordChatBindingsNone);
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(797, "div");
                builder.AddAttribute(798, "class", "table-responsive");
                builder.OpenElement(799, "table");
                builder.AddAttribute(800, "class", "table table-sm align-middle");
                builder.OpenElement(801, "thead");
                builder.OpenElement(802, "tr");
                builder.OpenElement(803, "th");
                builder.AddContent(804, Properties.Resources.DiscordChatBindingGuild);
                builder.CloseElement();
                builder.AddMarkupContent(805, "\n                    ");
                builder.OpenElement(806, "th");
                builder.AddContent(807, Properties.Resources.DiscordChatBindingChannel);
                builder.CloseElement();
                builder.AddMarkupContent(808, "\n                    ");
                builder.OpenElement(809, "th");
                builder.AddContent(810, Properties.Resources.DiscordChatBindingBoundBy);
                builder.CloseElement();
                builder.AddMarkupContent(811, "\n                    <th></th>");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(812, "\n                ");
                builder.OpenElement(813, "tbody");
                foreach (var binding in chatBindings)
                {
                    builder.OpenElement(814, "tr");
                    builder.OpenElement(815, "td");
                    // A binding without a known guild name shows "?". A channel without a name
                    // falls back to its raw channel id.
                    builder.AddContent(816, binding.GuildName ?? "?");
                    builder.AddContent(817, " ");
                    builder.OpenElement(818, "span");
                    builder.AddAttribute(819, "class", "text-muted small");
                    builder.AddContent(820, "(");
                    builder.AddContent(821, ScopeText(binding.Scope));
                    builder.AddContent(822, ")");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(823, "\n                        ");
                    builder.OpenElement(824, "td");
                    if (binding.ChannelName is { } channelName)
                    {
                        builder.OpenElement(825, "span");
                        builder.AddContent(826, "#");
                        builder.AddContent(827, channelName);
                        builder.CloseElement();
                        builder.AddContent(828, " ");
                        builder.OpenElement(829, "span");
                        builder.AddAttribute(830, "class", "text-muted small");
                        builder.AddContent(831, binding.ServerName);
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(832, "span");
                        builder.AddAttribute(833, "class", "text-muted");
                        builder.AddContent(834, string.Format(Properties.Resources.DiscordChatBindingUnknownChannel, binding.ChannelId));
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                    builder.AddMarkupContent(835, "\n                        ");
                    builder.OpenElement(836, "td");
                    builder.AddContent(837, binding.BoundBy);
                    builder.AddContent(838, " ");
                    builder.OpenElement(839, "span");
                    builder.AddAttribute(840, "class", "text-muted small");
                    builder.AddContent(841, HostSettings.ConvertFromUtc(binding.BoundAt));
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(842, "\n                        ");
                    builder.OpenElement(843, "td");
                    builder.OpenElement(844, "button");
                    builder.AddAttribute(845, "title", Properties.Resources.PageHelpHintDelete);
                    builder.AddAttribute(846, "type", "button");
                    builder.AddAttribute(847, "class", "btn btn-sm btn-outline-danger");
                    // The row button only marks the channel id for removal; nothing is removed
                    // until the confirmation above is accepted.
                    builder.AddAttribute(848, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _bindingToRemove = binding.ChannelId; }));
                    builder.AddContent(849, UiText("DiscordUnbindChat"));
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(850, "button");
            builder.AddAttribute(851, "title", Properties.Resources.PageHelpHintRefresh);
            builder.AddAttribute(852, "type", "button");
            builder.AddAttribute(853, "class", "btn btn-sm btn-outline-secondary");
            // Refresh is possible only while connected; when not connected, LoadChatBindingsAsync
            // sets the list to null.
            builder.AddAttribute(854, "disabled", !IsBotConnected);
            builder.AddAttribute(855, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadChatBindingsAsync));
            builder.AddMarkupContent(856, "<span class=\"oi oi-reload\" aria-hidden=\"true\"></span> ");
            builder.AddContent(857, Properties.Resources.Reload);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        // Step 6: advanced settings
        builder.OpenElement(858, "details");
        builder.AddAttribute(859, "class", "card mb-3");
        builder.OpenElement(860, "summary");
        builder.AddAttribute(861, "class", "card-header");
        builder.AddContent(862, Properties.Resources.DiscordStep6Title);
        builder.CloseElement();
        builder.AddMarkupContent(863, "\n    ");
        builder.OpenElement(864, "div");
        builder.AddAttribute(865, "class", "card-body");
        builder.OpenElement(866, "div");
        builder.AddAttribute(867, "class", "row");
        if (UsesBot)
        {
            builder.OpenElement(868, "div");
            builder.AddAttribute(869, "class", "mb-3 col-md-6");
            builder.OpenElement(870, "label");
            builder.AddAttribute(871, "class", "form-label");
            builder.AddAttribute(872, "for", "discordStatusChannel");
            builder.AddContent(873, Properties.Resources.DiscordStatusChannelId);
            builder.CloseElement();
            var statusChannels = TextChannels;
            // A managed status channel always takes the text input branch, which carries the
            // disabled attribute; the select branch has none.
            if (statusChannels is { Count: > 0 } && !IsDefinedElsewhere("Bot:StatusChannelId"))
            {
                builder.OpenElement(874, "select");
                builder.AddAttribute(875, "id", "discordStatusChannel");
                builder.AddAttribute(876, "class", "form-select");
                builder.AddAttribute(877, "value", BindConverter.FormatValue(_statusChannelIdText));
                builder.AddAttribute(878, "onchange", EventCallback.Factory.CreateBinder(this, value => _statusChannelIdText = value!, _statusChannelIdText));
                builder.SetUpdatesAttributeName("value");
                builder.OpenElement(879, "option");
                builder.AddAttribute(880, "value");
                builder.AddContent(881, DefaultStatusChannelText);
                builder.CloseElement();
                foreach (var statusChannel in statusChannels)
                {
                    builder.OpenElement(882, "option");
                    builder.AddAttribute(883, "value", statusChannel.Id);
                    builder.AddContent(884, "#");
                    builder.AddContent(885, statusChannel.Name);
                    builder.AddContent(886, statusChannel.CategoryName is { } categoryName ? " (" + categoryName + ")" : null);
                    builder.CloseElement();
                }

                // A staged status channel that the bot does not list is kept as an extra option,
                // just like the server and category selects.
                if (_statusChannelIdText.Length > 0 && statusChannels.All(textChannel => textChannel.Id.ToString() != _statusChannelIdText))
                {
                    builder.OpenElement(887, "option");
                    builder.AddAttribute(888, "value", _statusChannelIdText);
                    builder.AddContent(889, _statusChannelIdText);
                    builder.CloseElement();
                }

                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(890, "input");
                builder.AddAttribute(891, "id", "discordStatusChannel");
                builder.AddAttribute(892, "type", "text");
                builder.AddAttribute(893, "inputmode", "numeric");
                builder.AddAttribute(894, "class", "form-control font-monospace");
                builder.AddAttribute(895, "placeholder", DefaultStatusChannelText);
                builder.AddAttribute(896, "disabled", IsDefinedElsewhere("Bot:StatusChannelId"));
                builder.AddAttribute(897, "value", BindConverter.FormatValue(_statusChannelIdText));
                builder.AddAttribute(898, "onchange", EventCallback.Factory.CreateBinder(this, value => _statusChannelIdText = value!, _statusChannelIdText));
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.AddMarkupContent(899, "\n            ");
            builder.OpenElement(900, "div");
            builder.AddAttribute(901, "class", "mb-3 col-md-6");
            builder.OpenElement(902, "label");
            builder.AddAttribute(903, "class", "form-label");
            builder.AddAttribute(904, "for", "discordStatusInterval");
            builder.AddContent(905, Properties.Resources.DiscordStatusUpdateInterval);
            builder.CloseElement();
            builder.AddMarkupContent(906, "\n                ");
            builder.OpenElement(907, "input");
            builder.AddAttribute(908, "id", "discordStatusInterval");
            builder.AddAttribute(909, "type", "number");
            // Mirrors MinimumStatusUpdateSeconds. The browser does not stop a lower value from
            // reaching TryApplyInputs, which rejects it.
            builder.AddAttribute(910, "min", "10");
            builder.AddAttribute(911, "class", "form-control");
            builder.AddAttribute(912, "disabled", IsDefinedElsewhere("Bot:StatusUpdateInterval"));
            builder.AddAttribute(913, "value", BindConverter.FormatValue(_statusUpdateSeconds, CultureInfo.InvariantCulture));
            builder.AddAttribute(914, "onchange", EventCallback.Factory.CreateBinder(this, value => _statusUpdateSeconds = value, _statusUpdateSeconds, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.AddMarkupContent(915, "\n                ");
            builder.AddContent(916, FieldError("discordStatusInterval"));
            builder.CloseElement();
            builder.AddMarkupContent(917, "\n            ");
            builder.OpenElement(918, "div");
            builder.AddAttribute(919, "class", "mb-3 col-md-6");
            builder.OpenElement(920, "label");
            builder.AddAttribute(921, "class", "form-label");
            builder.AddAttribute(922, "for", "discordLayoutFile");
            builder.AddContent(923, Properties.Resources.DiscordLayoutFile);
            builder.CloseElement();
            builder.AddMarkupContent(924, "\n                ");
            builder.OpenElement(925, "input");
            builder.AddAttribute(926, "id", "discordLayoutFile");
            builder.AddAttribute(927, "type", "text");
            builder.AddAttribute(928, "class", "form-control font-monospace");
            builder.AddAttribute(929, "placeholder", Properties.Resources.DiscordLayoutFilePlaceholder);
            builder.AddAttribute(930, "disabled", IsDefinedElsewhere("Bot:LayoutFile"));
            builder.AddAttribute(931, "value", BindConverter.FormatValue(settings.Bot.LayoutFile));
            // Bound directly to the staged settings. The preview layout is reloaded only by
            // LoadAsync, which prefers the integration's applied layout file.
            builder.AddAttribute(932, "onchange", EventCallback.Factory.CreateBinder(this, value => settings.Bot.LayoutFile = value, settings.Bot.LayoutFile));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(933, "div");
        builder.AddAttribute(934, "class", "mb-3 col-md-6");
        builder.OpenElement(935, "label");
        builder.AddAttribute(936, "class", "form-label");
        builder.AddAttribute(937, "for", "discordQueuedMessages");
        builder.AddContent(938, Properties.Resources.DiscordMaximumQueuedMessages);
        builder.CloseElement();
        builder.AddMarkupContent(939, "\n                ");
        builder.OpenElement(940, "input");
        builder.AddAttribute(941, "id", "discordQueuedMessages");
        builder.AddAttribute(942, "type", "number");
        builder.AddAttribute(943, "min", "1");
        builder.AddAttribute(944, "class", "form-control");
        builder.AddAttribute(945, "disabled", IsDefinedElsewhere("MaximumQueuedMessages"));
        // The queue limit applies in both modes and is validated against a minimum of 1 on save.
        builder.AddAttribute(946, "value", BindConverter.FormatValue(settings.MaximumQueuedMessages, CultureInfo.InvariantCulture));
        builder.AddAttribute(947, "onchange", EventCallback.Factory.CreateBinder(this, value => settings.MaximumQueuedMessages = value, settings.MaximumQueuedMessages, CultureInfo.InvariantCulture));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.AddMarkupContent(948, "\n                ");
        builder.AddContent(949, FieldError("discordQueuedMessages"));
        builder.CloseElement();
        builder.CloseElement();
        if (UsesBot)
        {
            builder.OpenElement(950, "div");
            builder.AddAttribute(951, "class", "form-check");
            builder.OpenElement(952, "input");
            builder.AddAttribute(953, "id", "discordScheduledEvents");
            builder.AddAttribute(954, "type", "checkbox");
            builder.AddAttribute(955, "class", "form-check-input");
            builder.AddAttribute(956, "disabled", IsDefinedElsewhere("Bot:CreateScheduledEvents"));
            builder.AddAttribute(957, "checked", BindConverter.FormatValue(settings.Bot.CreateScheduledEvents));
            builder.AddAttribute(958, "onchange", EventCallback.Factory.CreateBinder(this, value => settings.Bot.CreateScheduledEvents = value, settings.Bot.CreateScheduledEvents));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.AddMarkupContent(959, "\n            ");
            builder.OpenElement(960, "label");
            builder.AddAttribute(961, "class", "form-check-label");
            builder.AddAttribute(962, "for", "discordScheduledEvents");
            builder.AddContent(963, Properties.Resources.DiscordCreateScheduledEvents);
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(964, "\n\n");

        // Save bar
        builder.OpenElement(965, "div");
        builder.AddAttribute(966, "class", "mb-3 py-2 sticky-bottom bg-body");
        if (HasUnsavedChanges)
        {
            builder.OpenElement(967, "div");
            builder.AddAttribute(968, "class", "alert alert-warning py-2 mb-2");
            builder.AddAttribute(969, "role", "alert");
            builder.AddContent(970, Properties.Resources.DiscordUnsavedChanges);
            builder.CloseElement();
        }

        builder.OpenElement(971, "p");
        builder.AddAttribute(972, "class", "small mb-2");
        builder.AddAttribute(973, "role", "status");
        builder.AddAttribute(974, "aria-live", "polite");
        builder.AddContent(975, _applyStatus);
        builder.CloseElement();
        // Discarding runs LoadAsync, which rereads the file, resets every staged value and hides
        // this confirmation.
        if (ConfirmDiscard)
        {
            builder.OpenElement(976, "div");
            builder.AddAttribute(977, "class", "alert alert-warning py-2");
            builder.AddAttribute(978, "role", "alertdialog");
            builder.AddAttribute(979, "aria-label", UiText("DiscordDiscardChanges"));
            builder.OpenElement(980, "p");
            builder.AddContent(981, UiText("DiscordConfirmDiscard"));
            builder.CloseElement();
            builder.AddMarkupContent(982, "\n            ");
            builder.OpenElement(983, "button");
            builder.AddAttribute(984, "title", Properties.Resources.PageHelpHintDiscard);
            builder.AddAttribute(985, "class", "btn btn-danger btn-sm");
            builder.AddAttribute(986, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadAsync));
            builder.AddContent(987, UiText("DiscordDiscardChanges"));
            builder.CloseElement();
            builder.AddMarkupContent(988, "\n            ");
            builder.OpenElement(989, "button");
            builder.AddAttribute(990, "title", Properties.Resources.PageHelpHintConfirm);
            builder.AddAttribute(991, "class", "btn btn-secondary btn-sm");
            builder.AddAttribute(992, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { ConfirmDiscard = false; }));
            builder.AddContent(993, UiText("DiscordKeepEditing"));
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(994, "button");
        builder.AddAttribute(995, "title", Properties.Resources.PageHelpHintSave);
        builder.AddAttribute(996, "type", "button");
        builder.AddAttribute(997, "class", "btn btn-primary");
        // Saving needs pending changes and no running save, setup, check or test.
        builder.AddAttribute(998, "disabled", _isSaving || _isSettingUp || IsCheckingServer || _runningTests.Count > 0 || !HasUnsavedChanges);
        builder.AddAttribute(999, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveAsync));
        builder.AddMarkupContent(1000, "<span class=\"oi oi-check\" aria-hidden=\"true\"></span> ");
        builder.AddContent(1001, _isSaving ? UiText("DiscordApplying") : UiText("DiscordSaveApply"));
        builder.CloseElement();
        builder.AddMarkupContent(1002, "\n    ");
        builder.OpenElement(1003, "button");
        builder.AddAttribute(1004, "title", Properties.Resources.PageHelpHintRefresh);
        builder.AddAttribute(1005, "type", "button");
        builder.AddAttribute(1006, "class", "btn btn-secondary");
        builder.AddAttribute(1007, "disabled", _isSaving);
        builder.AddAttribute(1008, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RequestDiscardAsync));
        builder.AddMarkupContent(1009, "<span class=\"oi oi-reload\" aria-hidden=\"true\"></span> ");
        // With unsaved changes this button asks for confirmation first; without any, it reloads at
        // once.
        builder.AddContent(1010, HasUnsavedChanges ? UiText("DiscordDiscardChanges") : Properties.Resources.Reload);
        builder.CloseElement();
        builder.CloseElement();
    }

    private static DiscordServerLayout LoadLayout(string? layoutFile)
    {
        try
        {
            // A null or empty path selects the built-in default layout; otherwise the file is
            // read. Only I/O, JSON, access and invalid-operation errors fall back to the default;
            // any other exception propagates to LoadAsync.
            return string.IsNullOrEmpty(layoutFile)
                ? DiscordServerLayout.LoadDefault()
                : DiscordServerLayout.Load(layoutFile);
        }
        catch (Exception ex) when (ex is IOException or JsonException or UnauthorizedAccessException
            or InvalidOperationException)
        {
            /*
             * The layout is only a suggestion, so a broken file must not keep
             * the whole page from loading.
             */
            return DiscordServerLayout.LoadDefault();
        }
    }

    /// <summary>
    /// Looks up a resource by a composed key such as "DiscordCategory_Staff" and falls back to the
    /// enum name when none exists. The same pattern serves binding modes, scopes, test outcomes and
    /// linked role states below.
    /// </summary>
    private static string CategoryText(DiscordChannelCategory category) =>
        Properties.Resources.ResourceManager.GetString($"DiscordCategory_{category}", Properties.Resources.Culture)
        ?? category.ToString();

    private static string BindingModeText(DiscordGuildChatBindingMode mode) =>
        Properties.Resources.ResourceManager.GetString($"DiscordBindingMode_{mode}", Properties.Resources.Culture)
        ?? mode.ToString();

    /// <summary>
    /// Joins with ", ". LoadRoutingInputs uses it for the list fields, and TryParseList splits and
    /// trims them back.
    /// </summary>
    private static string Join<T>(IEnumerable<T> values) => string.Join(", ", values);

    /// <summary>
    /// NotConnected counts as delivered here, both for the result color and for the step 4 verdict.
    /// </summary>
    private static bool IsSent(DiscordTestResult result) =>
        result.Outcome is DiscordTestOutcome.Sent or DiscordTestOutcome.NotConnected;

    private static string ScopeText(DataModel.Entities.GuildChatScope scope) =>
        Properties.Resources.ResourceManager.GetString($"DiscordScope_{scope}", Properties.Resources.Culture)
        ?? scope.ToString();

    /// <summary>
    /// The badge HTML is built as a MarkupString, so resource text is HTML-encoded before
    /// insertion. Open and any other unlisted state fall to the not-configured badge.
    /// </summary>
    private static MarkupString StepBadge(StepState state)
    {
        switch (state)
        {
            case StepState.Verified:
                return (MarkupString)$"<span class=\"badge text-bg-success ms-2\">✓ {WebUtility.HtmlEncode(Properties.Resources.DiscordStepDone)}</span>";

            case StepState.Configured:
                return (MarkupString)$"<span class=\"badge text-bg-secondary ms-2\">{WebUtility.HtmlEncode(UiText("DiscordConfigured"))}</span>";

            case StepState.Problem:
                return (MarkupString)$"<span class=\"badge text-bg-warning ms-2\">⚠ {WebUtility.HtmlEncode(Properties.Resources.DiscordStepProblem)}</span>";

            default:
                return (MarkupString)$"<span class=\"badge text-bg-light ms-2\">{WebUtility.HtmlEncode(UiText("DiscordNotConfigured"))}</span>";
        }
    }

    /// <summary>
    /// The outcome's resource string is a format whose placeholder receives result.Detail. Without
    /// a resource the bare outcome name is used, and Detail is dropped because that text has no
    /// placeholder.
    /// </summary>
    private static string TestResultText(DiscordTestResult result) =>
        string.Format(
            Properties.Resources.ResourceManager.GetString($"DiscordTest_{result.Outcome}", Properties.Resources.Culture)
            ?? result.Outcome.ToString(),
            result.Detail);

    private static string LinkedRoleText(DiscordRoleState state) =>
        Properties.Resources.ResourceManager.GetString($"DiscordCheckLinkedRole_{state}", Properties.Resources.Culture)
        ?? state.ToString();

    /// <summary>
    /// Badge states of the wizard steps: Open when nothing is set, Configured when set up but not
    /// verified or pending changes exist, Verified when a live check confirmed it, and Problem when
    /// a check or the token failed.
    /// </summary>
    private enum StepState
    {
        Open,
        Verified,
        Configured,
        Problem,
    }

    /// <summary>
    /// Looks a key up in the current UI culture and returns the key itself when no resource exists.
    /// Formatting happens only with arguments, so braces in an argument-less text are left alone.
    /// UiText("DiscordMinimum", 10) fills the first placeholder with 10.
    /// </summary>
    private static string UiText(string key, params object?[] args)
    {
        var format = Properties.Resources.ResourceManager.GetString(key, CultureInfo.CurrentUICulture) ?? key;
        return args.Length == 0 ? format : string.Format(CultureInfo.CurrentUICulture, format, args);
    }

    /// <summary>
    /// A null channel name yields the no-default text; otherwise the name is put into the
    /// default-channel format.
    /// </summary>
    private string DefaultChannelText(string? channelName) =>
        channelName is not null
            ? string.Format(Properties.Resources.DiscordDefaultChannel, channelName)
            : Properties.Resources.DiscordNoDefaultChannel;

    /// <summary>
    /// Names the first layout channel whose Notifications contain the category, i.e. the channel
    /// that carries that category by default.
    /// </summary>
    private string DefaultChannelText(DiscordChannelCategory category) =>
        DefaultChannelText(_layout.Channels.FirstOrDefault(channel => channel.Notifications.Contains(category))?.Name);

    /// <summary>
    /// The first request for a key asks ConfigurationService and stores the answer; later requests
    /// read the cache until LoadAsync clears it.
    /// </summary>
    private bool IsDefinedElsewhere(string key)
    {
        if (!_definedElsewhere.TryGetValue(key, out var isDefined))
        {
            isDefined = ConfigurationService.IsDefinedElsewhere(key);
            _definedElsewhere[key] = isDefined;
        }

        return isDefined;
    }

    /// <summary>
    /// State changes and StateHasChanged are posted through InvokeAsync, so they run on the
    /// renderer's synchronization context whichever thread raises the event; the returned task is
    /// discarded. A connected bot after any property change sets the status text to applied.
    /// </summary>
    private void OnIntegrationPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        _ = InvokeAsync(() =>
        {
            if (IsBotConnected)
                _applyStatus = UiText("DiscordApplied");

            StateHasChanged();
        });
    }

    /// <summary>
    /// Rereads the file and resets every staged value. Routing texts, layout, mode and publisher
    /// state are all set before the final SerializeInputs, so the snapshot matches the freshly
    /// loaded form and HasUnsavedChanges starts out false.
    /// </summary>
    private async Task LoadAsync()
    {
        try
        {
            var settings = await ConfigurationService.LoadForEditingAsync().ConfigureAwait(true);
            _newToken = string.Empty;
            _newWebhooks.Clear();
            LoadRoutingInputs(settings);
            _definedElsewhere.Clear();
            // Prefers the integration's applied LayoutFile. When that is null or there is no
            // integration, the loaded file's value is used.
            _layout = LoadLayout(_integration?.Settings.Bot.LayoutFile ?? settings.Bot.LayoutFile);
            _settings = settings;
            // Without an explicit UseBot, bot mode is chosen when the bot is enabled or no
            // webhooks exist. A disabled bot with two saved webhooks gives webhook mode; an empty
            // file gives bot mode.
            _useBot = settings.UseBot ?? (settings.Bot.IsEnabled || settings.Webhooks.Count == 0);
            _loadError = null;
            ConfirmDiscard = false;
            _validationErrors.Clear();
            // Old test and check results described the previous settings, so they are dropped on
            // every load.
            InvalidateChecks();
            await LoadPublisherStateAsync().ConfigureAwait(true);
            // Must stay last: any staged value set after this line would count as an unsaved
            // change immediately.
            _savedInputs = SerializeInputs();
        }
        catch (Exception ex) when (ex is IOException or JsonException or UnauthorizedAccessException
            or InvalidOperationException)
        {
            // Only I/O, JSON, access and invalid-operation errors are caught. Staged fields other
            // than _settings keep their previous values, but the form stays hidden until a reload
            // succeeds.
            Logger.LogError(ex, "Couldn't load the Discord settings from {filePath}.", ConfigurationService.FilePath);
            _settings = null;
            _loadError = ex.Message;
        }
    }

    /// <summary>
    /// Turns the loaded ids into invariant-culture text, so the fields parse back with TryParseId
    /// without any culture effects.
    /// </summary>
    private void LoadRoutingInputs(DiscordSettings settings)
    {
        _channelIdTexts.Clear();
        foreach (var (category, channelId) in settings.Bot.Channels)
        {
            _channelIdTexts[category] = channelId.ToString(CultureInfo.InvariantCulture);
        }

        _serverIdText = settings.Bot.GuildId?.ToString(CultureInfo.InvariantCulture) ?? string.Empty;
        _statusChannelIdText = settings.Bot.StatusChannelId?.ToString(CultureInfo.InvariantCulture) ?? string.Empty;
        // Lists become comma separated text, so [1, 3] becomes "1, 3", which TryParseList splits
        // back on save.
        _eventServerIdsText = Join(settings.EventAnnouncingServerIds);
        _allowedServerIdsText = Join(settings.Bot.ChatBridge.AllowedDiscordServerIds);
        _statusUpdateSeconds = (int)settings.Bot.StatusUpdateInterval.TotalSeconds;
    }

    /// <summary>
    /// Reads the publisher plug-in's active flag and settings into the staged fields. The game
    /// configuration is fetched on each load, so changes made elsewhere show up after a reload.
    /// </summary>
    private async Task LoadPublisherStateAsync()
    {
        try
        {
            var gameConfiguration = await GameConfigurationSource.GetOwnerAsync(Guid.Empty, default).ConfigureAwait(true);
            // The publisher's entry is found by the plug-in type's GUID. No entry means inactive
            // with default settings.
            var configuration = gameConfiguration.PlugInConfigurations
                .FirstOrDefault(configuration => configuration.TypeId == typeof(GameEventPublisherPlugIn).GUID);
            _isPublisherActive = configuration?.IsActive ?? false;
            // Stored settings are read through a reference handler bound to the data source. A
            // missing entry or a null result falls back to a new default configuration.
            var publisherSettings = configuration?.GetConfiguration<GameEventPublisherConfiguration>(
                    new RENVOLOR.Persistence.ByDataSourceReferenceHandler(GameConfigurationSource))
                ?? new GameEventPublisherConfiguration();
            _publisherSettings = publisherSettings;
            _bossMonsterNumbersText = Join(publisherSettings.BossMonsterNumbers);
            _levelMilestonesText = Join(publisherSettings.LevelMilestones);
            _masterLevelMilestonesText = Join(publisherSettings.MasterLevelMilestones);
        }
        catch (Exception ex)
        {
            // Any failure only hides the switch: _isPublisherActive becomes null, while
            // _publisherSettings and the filter texts keep what they held before.
            Logger.LogWarning(ex, "Couldn't determine if the game event publisher is active.");
            _isPublisherActive = null;
        }
    }

    /// <summary>
    /// Writes the staged publisher flag and settings into the game configuration and then
    /// reconfigures the running plug-in. Exceptions reach SaveAsync, which catches only its listed
    /// types.
    /// </summary>
    private async Task SavePublisherSettingsAsync()
    {
        // The plug-in is skipped when its state was never read, so a failed lookup does not
        // overwrite the stored configuration with defaults.
        if (_publisherSettings is not { } publisherSettings || _isPublisherActive is not { } active)
            return;

        var gameConfiguration = await GameConfigurationSource.GetOwnerAsync(Guid.Empty, default).ConfigureAwait(true);
        var context = await GameConfigurationSource.GetContextAsync(default).ConfigureAwait(true);
        var configuration = gameConfiguration.PlugInConfigurations
            .FirstOrDefault(configuration => configuration.TypeId == typeof(GameEventPublisherPlugIn).GUID);
        // A missing entry is created through the data context and added to the game configuration,
        // so the plug-in gets a stored configuration on its first save.
        if (configuration is null)
        {
            configuration = context.CreateNew<PlugInConfiguration>();
            configuration.TypeId = typeof(GameEventPublisherPlugIn).GUID;
            gameConfiguration.PlugInConfigurations.Add(configuration);
        }

        configuration.IsActive = active;
        configuration.SetConfiguration(publisherSettings, new RENVOLOR.Persistence.ByDataSourceReferenceHandler(GameConfigurationSource));
        // Changes are persisted before the plug-in manager receives the same configuration, so the
        // running plug-in is configured with what was stored.
        await context.SaveChangesAsync(default).ConfigureAwait(true);
        PlugInManager.ConfigurePlugIn(configuration.TypeId, configuration);
    }

    /// <summary>
    /// Clears the saved token in the staged settings together with any typed token. The page counts
    /// this as a change, and the file is written only on save.
    /// </summary>
    private void RemoveToken()
    {
        if (_settings is { } settings)
        {
            settings.Bot.Token = null;
            _newToken = string.Empty;
        }
    }

    /// <summary>
    /// Drops both the saved URL in the staged settings and any typed URL for the category; the
    /// change takes effect on save.
    /// </summary>
    private void RemoveWebhook(DiscordChannelCategory category)
    {
        _settings?.Webhooks.Remove(category);
        _newWebhooks.Remove(category);
    }

    /// <summary>
    /// Validates and applies the staged inputs, then writes and applies them. The busy flag is set
    /// only after validation and is always reset in finally.
    /// </summary>
    private async Task SaveAsync()
    {
        // Validation failures return before _isSaving is set. Their messages are already in
        // _validationErrors or shown as toasts, and nothing is written.
        if (_settings is not { } settings || !TryApplyInputs(settings))
            return;

        _isSaving = true;
        try
        {
            _applyStatus = UiText("DiscordApplying");
            // The steps run in order: the settings file, then the publisher plug-in, then the
            // integration's ApplySettingsAsync. Nothing is rolled back: if a later step throws,
            // earlier writes stay, and the form keeps its staged values because the final
            // LoadAsync is skipped.
            await ConfigurationService.SaveAsync(settings, default).ConfigureAwait(true);
            await SavePublisherSettingsAsync().ConfigureAwait(true);
            if (_integration is { } integration)
            {
                await integration.ApplySettingsAsync().ConfigureAwait(true);
                // An apply error reported through SettingsError becomes an
                // InvalidOperationException, so it takes the same error path as a failed write.
                if (integration.SettingsError is { } settingsError)
                    throw new InvalidOperationException(settingsError);
            }

            ShowApplyStatus();
            // Reloading after success resets the staged fields and the snapshot and clears tests
            // and checks, which would otherwise describe the old settings.
            await LoadAsync().ConfigureAwait(true);
        }
        catch (Exception ex) when (ex is IOException or JsonException or UnauthorizedAccessException
            or InvalidOperationException)
        {
            // The error goes to the save bar, the log and a toast; exceptions of other types are
            // not caught here.
            _applyStatus = string.Format(Properties.Resources.DiscordSaveError, ex.Message);
            Logger.LogError(ex, "Couldn't save the Discord settings to {filePath}.", ConfigurationService.FilePath);
            ToastService.ShowError(string.Format(Properties.Resources.DiscordSaveError, ex.Message));
        }
        finally
        {
            _isSaving = false;
        }
    }

    /// <summary>
    /// A reported bot problem turns the success into a warning. Otherwise a starting bot shows the
    /// connecting text, and anything else shows the applied text. OnIntegrationPropertyChanged can
    /// replace this text later, once the bot connects.
    /// </summary>
    private void ShowApplyStatus()
    {
        if (Bot is { } bot && bot.Problem != DiscordBotProblem.None)
        {
            _applyStatus = UiText("DiscordSavedConnectionFailed");
            ToastService.ShowWarning(_applyStatus);
            return;
        }

        _applyStatus = Bot?.ServerState == ServerState.Starting
            ? Properties.Resources.DiscordStatusConnecting
            : UiText("DiscordApplied");
        ToastService.ShowSuccess(Properties.Resources.DiscordSaved);
    }

    /// <summary>
    /// Checks and parses every staged input and writes them into settings only when all pass.
    /// </summary>
    private bool TryApplyInputs(DiscordSettings settings)
    {
        // All four minimums are checked and reported together. Any failure returns before an id or
        // a list is parsed.
        _validationErrors.Clear();
        ValidateMinimum("discordMessageLength", settings.Bot.ChatBridge.MaximumMessageLength, 1);
        ValidateMinimum("discordMessagesPerMinute", settings.Bot.ChatBridge.MaximumMessagesPerMinute, 1);
        ValidateMinimum("discordQueuedMessages", settings.MaximumQueuedMessages, 1);
        ValidateMinimum("discordStatusInterval", _statusUpdateSeconds, MinimumStatusUpdateSeconds);
        if (_validationErrors.Count > 0)
            return false;

        // Ids and lists parse next and stop at the first bad value with a toast; ids also record a
        // field message. Nothing has been written to settings at this point.
        if (!TryParseId(_serverIdText, out var serverId, "discordServer")
            || !TryParseId(_statusChannelIdText, out var statusChannelId, "discordStatusChannel")
            || !TryParseList<byte>(_eventServerIdsText, byte.TryParse, out var eventServerIds)
            || !TryParseList<ulong>(_allowedServerIdsText, ulong.TryParse, out var allowedServerIds))
            return false;

        // Publisher lists are written into _publisherSettings inside this call, so they change
        // even if a channel id below then fails.
        if (!TryApplyPublisherInputs())
            return false;

        if (!TryReadChannelInputs(out var channels))
            return false;

        // A typed token applies only in bot mode, and a whitespace-only field keeps the saved
        // token. "  abc " is stored as "abc".
        if (_useBot && !string.IsNullOrWhiteSpace(_newToken))
            settings.Bot.Token = _newToken.Trim();

        // Only non-blank typed URLs overwrite. Categories left blank keep their saved webhook.
        foreach (var (category, webhook) in _newWebhooks.Where(entry => !string.IsNullOrWhiteSpace(entry.Value)))
        {
            settings.Webhooks[category] = webhook.Trim();
        }

        settings.UseBot = _useBot;
        settings.Bot.GuildId = serverId;
        settings.Bot.StatusChannelId = statusChannelId;
        // Channels is replaced as a whole, so a category whose text is blank drops out of the
        // saved routing.
        settings.Bot.Channels = channels;
        settings.EventAnnouncingServerIds = eventServerIds;
        settings.Bot.ChatBridge.AllowedDiscordServerIds = allowedServerIds;
        // The interval is stored with MinimumStatusUpdateSeconds as lower bound; 45 is stored as
        // 45 seconds.
        settings.Bot.StatusUpdateInterval = TimeSpan.FromSeconds(Math.Max(_statusUpdateSeconds, MinimumStatusUpdateSeconds));
        return true;
    }

    /// <summary>
    /// Builds a new map from every staged text. Blank entries are skipped, and the first invalid
    /// one stops with its field error. Staff "123" and Events "" give a map holding only Staff →
    /// 123.
    /// </summary>
    private bool TryReadChannelInputs(out Dictionary<DiscordChannelCategory, ulong> channels)
    {
        channels = new Dictionary<DiscordChannelCategory, ulong>();
        foreach (var (category, text) in _channelIdTexts)
        {
            if (!TryParseId(text, out var channelId, $"discordChannel-{category}"))
                return false;

            if (channelId is { } id)
                channels[category] = id;
        }

        return true;
    }

    /// <summary>
    /// All three lists are parsed before anything is assigned, so one bad entry leaves all three
    /// publisher lists unchanged. Without loaded publisher settings the parsed values are
    /// discarded.
    /// </summary>
    private bool TryApplyPublisherInputs()
    {
        if (!TryParseList<short>(_bossMonsterNumbersText, short.TryParse, out var bossMonsterNumbers)
            || !TryParseList<int>(_levelMilestonesText, int.TryParse, out var levelMilestones)
            || !TryParseList<int>(_masterLevelMilestonesText, int.TryParse, out var masterLevelMilestones))
            return false;

        if (_publisherSettings is { } publisherSettings)
        {
            publisherSettings.BossMonsterNumbers = bossMonsterNumbers;
            publisherSettings.LevelMilestones = levelMilestones;
            publisherSettings.MasterLevelMilestones = masterLevelMilestones;
        }

        return true;
    }

    /// <summary>
    /// Blank text is valid and yields null. Otherwise the trimmed text must be plain digits,
    /// because NumberStyles.None allows no sign, separators or inner spaces, and the value must be
    /// above zero. " 42 " gives 42; "0", "-1" and "1,000" fail.
    /// </summary>
    private bool TryParseId(string? text, out ulong? id, string field = "")
    {
        id = null;
        if (string.IsNullOrWhiteSpace(text))
            return true;

        if (ulong.TryParse(text.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out var value) && value > 0)
        {
            id = value;
            return true;
        }

        // The message is stored under the given field key for FieldError and also shown as a
        // toast.
        _validationErrors[field] = string.Format(Properties.Resources.DiscordInvalidId, text);
        ToastService.ShowError(_validationErrors[field]);
        return false;
    }

    /// <summary>
    /// Splits on commas, drops empty parts, trims each one, then parses with NumberStyles.None and
    /// the invariant culture: "1, 2,,3" gives [1, 2, 3]. The first bad part shows a toast and
    /// returns false without a field message. Empty or blank text gives an empty list.
    /// </summary>
    private bool TryParseList<T>(string text, TryParseFunc<T> tryParse, out List<T> values)
    {
        values = new List<T>();
        foreach (var part in text.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            if (!tryParse(part, NumberStyles.None, CultureInfo.InvariantCulture, out var value))
            {
                ToastService.ShowError(string.Format(Properties.Resources.DiscordInvalidId, part));
                return false;
            }

            values.Add(value);
        }

        return true;
    }

    /// <summary>
    /// Builds the change-detection snapshot from every staged value, including the whole settings
    /// and publisher settings. Typed webhooks and channel ids are reduced to non-blank entries
    /// sorted by category, so typing into a field and clearing it again, or editing in another
    /// order, gives the same text. View-only state such as ShowWebhookEditor, test results and
    /// validation messages is left out.
    /// </summary>
    private string SerializeInputs()
    {
        return JsonSerializer.Serialize(new
        {
            _settings,
            _publisherSettings,
            _isPublisherActive,
            _useBot,
            _bossMonsterNumbersText,
            _levelMilestonesText,
            _masterLevelMilestonesText,
            _newToken,
            NewWebhooks = _newWebhooks.Where(entry => !string.IsNullOrWhiteSpace(entry.Value)).OrderBy(entry => entry.Key).ToList(),
            ChannelIds = _channelIdTexts.Where(entry => !string.IsNullOrWhiteSpace(entry.Value)).OrderBy(entry => entry.Key).ToList(),
            _serverIdText,
            _statusChannelIdText,
            _eventServerIdsText,
            _allowedServerIdsText,
            _statusUpdateSeconds,
        });
    }

    /// <summary>
    /// Tests run one after another over the enabled categories, and then the server check runs if
    /// the bot is connected. TestAsync skips any category that is already under test.
    /// </summary>
    private async Task TestAllAsync()
    {
        foreach (var category in Categories.Where(IsCategoryEnabled))
        {
            await TestAsync(category).ConfigureAwait(true);
        }

        if (IsBotConnected)
            await CheckServerAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// Asks the connected bot for the current bindings. Any failure is logged and hides the list
    /// behind the needs-bot text instead of leaving old bindings on screen.
    /// </summary>
    private async Task LoadChatBindingsAsync()
    {
        try
        {
            _chatBindings = IsBotConnected ? await Bot!.GetChatBindingsAsync().ConfigureAwait(true) : null;
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Couldn't load the bound chats.");
            _chatBindings = null;
        }
    }

    /// <summary>
    /// Acts on the bot immediately, outside the staged save. A false result shows no toast. In
    /// every case, errors included, the list is reloaded afterwards to match the bot.
    /// </summary>
    private async Task RemoveChatBindingAsync(ulong channelId)
    {
        if (Bot is not { } bot)
            return;

        try
        {
            if (await bot.RemoveChatBindingAsync(channelId).ConfigureAwait(true))
                ToastService.ShowSuccess(Properties.Resources.DiscordChatBindingRemoved);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Couldn't remove the binding of the Discord channel {channelId}.", channelId);
            ToastService.ShowError(ex.Message);
        }

        await LoadChatBindingsAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// Sends a test message for one category through the integration, using its applied settings.
    /// </summary>
    private async Task TestAsync(DiscordChannelCategory category)
    {
        // Needs an integration and a free slot in _runningTests. The Add call both claims the slot
        // and rejects a test that is already running for the category.
        if (_integration is not { } integration || !_runningTests.Add(category))
            return;

        // An exception becomes an Error result carrying its message. finally frees the slot, so
        // the button is enabled again.
        try
        {
            _testResults[category] = await integration.SendTestMessageAsync(category, default).ConfigureAwait(true);
            LastCheckedAt = DateTimeOffset.UtcNow;
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error when testing the Discord category {category}.", category);
            _testResults[category] = new DiscordTestResult(DiscordTestOutcome.Error, ex.Message);
        }
        finally
        {
            _runningTests.Remove(category);
        }
    }

    /// <summary>
    /// Without a bot, or when the bot returns null, the result is null and a toast asks for a
    /// server; LastCheckedAt is updated in both cases. An exception leaves the previous
    /// _serverCheck in place.
    /// </summary>
    private async Task CheckServerAsync()
    {
        IsCheckingServer = true;
        try
        {
            _serverCheck = Bot is { } bot ? await bot.CheckDiscordServerAsync().ConfigureAwait(true) : null;
            LastCheckedAt = DateTimeOffset.UtcNow;
            if (_serverCheck is null)
                ToastService.ShowError(Properties.Resources.DiscordCheckServerNeedsServer);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error when checking the Discord server.");
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            IsCheckingServer = false;
        }
    }

    /// <summary>
    /// Uses the staged server id, or Bot.RoutingServerId when that text is blank. An invalid id
    /// makes serverId null. Without a bot or an id, the needs-bot toast is shown and nothing runs.
    /// </summary>
    private async Task SetUpServerAsync()
    {
        var serverId = TryParseId(_serverIdText, out var parsedId) ? parsedId ?? Bot?.RoutingServerId : null;
        if (Bot is not { } bot || serverId is not { } discordServerId)
        {
            ToastService.ShowError(Properties.Resources.DiscordSetUpServerNeedsBot);
            return;
        }

        _isSettingUp = true;
        try
        {
            _setupResult = await bot.SetUpDiscordServerAsync(discordServerId).ConfigureAwait(true);
            if (_setupResult is null)
                ToastService.ShowError(Properties.Resources.DiscordSetUpServerNeedsBot);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Error when setting up the Discord server {serverId}.", discordServerId);
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            _isSettingUp = false;
        }
    }

    /// <summary>
    /// Flag access goes by name through DiscordPublisherOptions, against _publisherSettings, which
    /// may be null.
    /// </summary>
    private bool PublisherFlag(string name) => DiscordPublisherOptions.GetFlag(_publisherSettings, name);

    private void SetWebhookEditorVisible(bool visible) => ShowWebhookEditor = visible;

    private void SetPublisherFlag(string name, bool value) => DiscordPublisherOptions.SetFlag(_publisherSettings, name, value);

    /// <summary>
    /// A rejected token is a problem before anything else. A connected bot is verified. Otherwise
    /// the step counts as configured once a token is typed or saved.
    /// </summary>
    private StepState GetBotStepState()
    {
        if (Bot?.Problem == DiscordBotProblem.TokenRejected)
            return StepState.Problem;

        if (IsBotConnected)
            return StepState.Verified;

        return EffectiveToken is null ? StepState.Open : StepState.Configured;
    }

    /// <summary>
    /// Pending changes always show Configured. A check result gives Verified only with no missing
    /// permissions and an Ok linked role; missing channels or a missing status channel do not
    /// affect the badge. Without a check, the bot's routing server decides between Configured and
    /// Open.
    /// </summary>
    private StepState GetServerStepState()
    {
        if (HasUnsavedChanges)
            return StepState.Configured;

        if (_serverCheck is { } serverCheck)
        {
            return serverCheck.MissingPermissions.Count == 0 && serverCheck.LinkedRole == DiscordRoleState.Ok
                ? StepState.Verified
                : StepState.Problem;
        }

        return Bot?.RoutingServerId is null ? StepState.Open : StepState.Configured;
    }

    /// <summary>
    /// Before any test, or with pending changes, the badge only says whether notifications are
    /// enabled. Any failed result gives Problem. Otherwise every enabled category needs a sent
    /// result: three enabled with two tested and sent gives Configured, all three sent gives
    /// Verified, and none enabled stays Configured.
    /// </summary>
    private StepState GetNotificationsStepState()
    {
        if (HasUnsavedChanges || _testResults.Count == 0)
            return _settings?.IsNotificationEnabled is true ? StepState.Configured : StepState.Open;

        if (_testResults.Values.Any(result => !IsSent(result)))
            return StepState.Problem;

        var enabledCategories = Categories.Where(IsCategoryEnabled).ToList();
        return enabledCategories.Count > 0
            && enabledCategories.All(category => _testResults.TryGetValue(category, out var result) && IsSent(result))
            ? StepState.Verified
            : StepState.Configured;
    }

    /// <summary>
    /// Before settings load, every category counts as enabled.
    /// </summary>
    private bool IsCategoryEnabled(DiscordChannelCategory category) =>
        _settings is null || !_settings.DisabledNotifications.Contains(category);

    /// <summary>
    /// Clears tests, the server check and the timestamp, but not the last setup result.
    /// </summary>
    private void InvalidateChecks()
    {
        _testResults.Clear();
        _serverCheck = null;
        LastCheckedAt = null;
    }

    private void OnModeChanged() => InvalidateChecks();

    /// <summary>
    /// Removing first and adding only when disabling keeps at most one entry per category in
    /// DisabledNotifications. Before settings load the call does nothing.
    /// </summary>
    private void SetCategoryEnabled(DiscordChannelCategory category, bool enabled)
    {
        if (_settings is not { } settings)
            return;

        settings.DisabledNotifications.Remove(category);
        if (!enabled)
            settings.DisabledNotifications.Add(category);
    }

    /// <summary>
    /// Reports the route under the integration's applied settings when there is an integration,
    /// else under the loaded or default settings. DiscordDeliveryRoute.Resolve yields a channel id
    /// or a webhook. A channel shows its name when the connected bot lists it and its numeric id
    /// otherwise.
    /// </summary>
    private string RouteText(DiscordChannelCategory category)
    {
        if (!IsCategoryEnabled(category))
            return UiText("DiscordOff");

        var settings = _integration?.Settings ?? _settings ?? new DiscordSettings();
        var (channelId, webhook) = DiscordDeliveryRoute.Resolve(settings, Bot, category);
        if (channelId is { } id)
        {
            var channelName = TextChannels.FirstOrDefault(channel => channel.Id == id)?.Name
                ?? id.ToString(CultureInfo.InvariantCulture);
            return UiText("DiscordRouteBot", channelName);
        }

        return webhook is null ? UiText("DiscordRouteNone") : UiText("DiscordRouteWebhook");
    }

    /// <summary>
    /// Names the environment key that ConfigurationService maps the configuration key to.
    /// </summary>
    private string ManagedHint(string key) => UiText("DiscordManagedKey", ConfigurationService.GetEnvironmentKey(key));

    /// <summary>
    /// Records a message only; the caller decides whether to stop. An interval of 5 against a
    /// minimum of 10 stores the "DiscordMinimum" text, formatted with 10, under
    /// "discordStatusInterval".
    /// </summary>
    private void ValidateMinimum(string field, int value, int minimum)
    {
        if (value < minimum)
            _validationErrors[field] = UiText("DiscordMinimum", minimum);
    }

    /// <summary>
    /// Returns the default value, with no markup, when there is no message. A message is
    /// HTML-encoded before being wrapped in the feedback element.
    /// </summary>
    private MarkupString FieldError(string field)
    {
        if (!_validationErrors.TryGetValue(field, out var error))
            return default;

        return (MarkupString)$"<div class=\"invalid-feedback d-block\" role=\"alert\">{WebUtility.HtmlEncode(error)}</div>";
    }

    /// <summary>
    /// With unsaved changes only the confirmation is shown; without any, the settings reload at
    /// once.
    /// </summary>
    private async Task RequestDiscardAsync()
    {
        if (HasUnsavedChanges)
            ConfirmDiscard = true;
        else
            await LoadAsync().ConfigureAwait(true);
    }

    /// <summary>
    /// Cancels in-app navigation outright and shows a warning instead of asking, so the user has to
    /// save or discard first.
    /// </summary>
    private void PreventUnsavedNavigation(LocationChangingContext context)
    {
        if (HasUnsavedChanges)
        {
            context.PreventNavigation();
            ToastService.ShowWarning(UiText("DiscordNavigationBlocked"));
        }
    }

    /// <summary>
    /// Matches the static TryParse(string?, NumberStyles, IFormatProvider?, out T) overloads of the
    /// numeric types, so byte.TryParse, short.TryParse, int.TryParse and ulong.TryParse can be
    /// passed to TryParseList as method groups.
    /// </summary>
    private delegate bool TryParseFunc<T>(string? text, NumberStyles style, IFormatProvider? provider, out T value);
}
