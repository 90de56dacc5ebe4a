/*
 * A Blazor admin page at /logged-in that lists online accounts in up to three tabs: regular
 * players, offlevel players and bots. OnInitialized decides once which optional tabs exist, and
 * BuildRenderTree draws the page header, the tab strip and only the active tab's table. Clicking a
 * tab sets _activeTab, and the page re-renders. Row buttons either disconnect a player, with
 * errors shown as toasts, or stop an offlevel player. Stopping is gated by the operator policy
 * twice: in the markup and again in the handler. Render sequence numbers are hand-assigned in
 * fixed, non-overlapping blocks for each helper.
 */
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Network.Analyzer;
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.AdminPanel.Auth;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Form;
using RENVOLOR.Web.Shared.Components.Toast;
using RENVOLOR.Web.Shared.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Threading.Tasks;

namespace RENVOLOR.Web.AdminPanel.Pages
{
  [Authorize]
  [Route("/logged-in")]
  public class LoggedIn : ComponentBase
  {
    /// <summary>
    /// One constant feeds both the AuthorizeView in the offlevel table and the PolicyGuard check in
    /// StopOfflinePlayerAsync, so the visible button and the handler test the same policy.
    /// </summary>
    private const string OperatorPolicy = "RENVOLOR.Operator";

    [Inject] IToastService ToastService { get; set; } = null!;
    [Inject] IServiceProvider ServiceProvider { get; set; } = null!;
    [Inject] AdminPolicyGuard PolicyGuard { get; set; } = null!;
    [Inject] BotAccountService BotService { get; set; } = null!;
    [Inject] OfflineAccountService OfflineService { get; set; } = null!;
    [Inject] LoggedInAccountService AccountService { get; set; } = null!;


    private enum Tab
    {
      Players,
      Offlevel,
      Bots
    }

    /// <summary>
    /// Starts on Players because that tab is always rendered; the other values can only be reached
    /// through a button that exists only when its flag is set.
    /// </summary>
    private Tab _activeTab = Tab.Players;

    /// <summary>Offlevel tab visibility.</summary>
    private bool _showOfflevel;
    /// <summary>Bots tab visibility.</summary>
    private bool _showBots;

    /// <inheritdoc />
    protected override void OnInitialized()
    {
      base.OnInitialized();
      // Both flags are read once per component instance, so later changes in feature availability
      // show only after the page is initialized again.
      _showOfflevel = OfflineService.IsOfflevelFeatureAvailable();
      _showBots = BotService.IsBotFeatureAvailable();
    }

    /// <summary>
    /// Repeats the policy check inside the handler instead of relying on the button being hidden.
    /// If the check fails, a toast is shown and the service is never called.
    /// </summary>
    private async Task StopOfflinePlayerAsync(OfflineAccount account)
    {
      // ConfigureAwait(true) resumes on the renderer's context, so the toast and any re-render run
      // there.
      var authorized = await PolicyGuard.IsAuthorizedAsync(OperatorPolicy).ConfigureAwait(true);
      if (!authorized)
      {
        ToastService.ShowError(Resources.ChangeNotPermitted);
        return;
      }

      await OfflineService.StopOfflinePlayerAsync(account).ConfigureAwait(true);
    }

    /// <summary>
    /// Only AdminOperationException is turned into a toast with its message; any other exception
    /// from the service leaves this handler uncaught.
    /// </summary>
    private async Task SetAccountOfflineAsync(LoggedInAccount account)
    {
      try
      {
        await AccountService.SetAccountOfflineAsync(account).ConfigureAwait(true);
      }
      catch (AdminOperationException ex)
      {
        ToastService.ShowError(ex.Message);
      }
    }

    /// <summary>
    /// Evaluated on every access, which means once per rendered player row. GetService returns null
    /// when IPacketCaptureService is not registered, and then the analyzer link is omitted.
    /// </summary>
    private bool IsNetworkAnalyzerAvailable =>
      ServiceProvider.GetService(typeof(IPacketCaptureService)) != null;

    /// <summary>
    /// The localized caption of Account.LoginName heads the first column of all three tables.
    /// </summary>
    private static string LoginNameCaption =>
      ModelResourceProvider.GetPropertyCaption(typeof(Account), "LoginName", null);

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
      builder.OpenComponent<PageTitle>(0);
      builder.AddAttribute(1, "ChildContent", (RenderFragment)(title =>
      {
        title.AddContent(2, "RENVOLOR: ");
        title.AddContent(3, Resources.OnlineAccounts);
      }));
      builder.CloseComponent();

      builder.OpenComponent<Breadcrumb>(5);
      builder.AddComponentParameter(6, "IsFirstFromRoot", true);
      builder.AddComponentParameter(7, "Caption", Resources.OnlineAccounts);
      builder.CloseComponent();

      builder.OpenElement(9, "h1");
      builder.AddContent(10, Resources.OnlineAccounts);
      builder.CloseElement();

      builder.OpenComponent<PageHelp>(12);
      builder.AddComponentParameter(13, "Text", Resources.PageHelpTextLoggedIn);
      builder.CloseComponent();

      // The Players tab is always added; Offlevel and Bots appear only when their flags from
      // OnInitialized are true.
      builder.OpenElement(15, "ul");
      builder.AddAttribute(16, "class", "nav nav-tabs");
      builder.AddAttribute(17, "role", "tablist");
      AddTabButton(builder, 18, Tab.Players, "players", Resources.Players);
      if (_showOfflevel)
      {
        AddTabButton(builder, 31, Tab.Offlevel, "offlevel", Resources.OffLevelPlayers);
      }

      if (_showBots)
      {
        AddTabButton(builder, 44, Tab.Bots, "bots", Resources.BotPlayers);
      }

      builder.CloseElement();

      builder.OpenElement(58, "div");
      builder.AddAttribute(59, "class", "tab-content pt-3");
      // Only the active panel is built. Inactive tables are not in the DOM at all, so each tab
      // switch creates the chosen table component afresh.
      if (_activeTab == Tab.Players)
      {
        RenderPlayersPanel(builder);
      }
      else if (_activeTab == Tab.Offlevel)
      {
        RenderOfflevelPanel(builder);
      }
      else if (_activeTab == Tab.Bots)
      {
        RenderBotsPanel(builder);
      }

      builder.CloseElement();
    }

    /// <summary>
    /// Uses the 13 sequence numbers from sequence to sequence+12, which is why callers pass 18, 31
    /// and 44. The key yields matching ids: for "players", the button gets id "tab-players" and
    /// aria-controls "panel-players", which OpenPanel mirrors with aria-labelledby.
    /// </summary>
    private void AddTabButton(RenderTreeBuilder builder, int sequence, Tab tab, string key, string caption)
    {
      var isActive = _activeTab == tab;
      builder.OpenElement(sequence, "li");
      builder.AddAttribute(sequence + 1, "class", "nav-item");
      builder.AddAttribute(sequence + 2, "role", "presentation");
      builder.OpenElement(sequence + 3, "button");
      builder.AddAttribute(sequence + 4, "title", Resources.PageHelpHintNavigate);
      builder.AddAttribute(sequence + 5, "type", "button");
      builder.AddAttribute(sequence + 6, "role", "tab");
      builder.AddAttribute(sequence + 7, "id", "tab-" + key);
      builder.AddAttribute(sequence + 8, "aria-controls", "panel-" + key);
      builder.AddAttribute(sequence + 9, "aria-selected", isActive ? "true" : "false");
      // Concatenating null adds nothing, so the class becomes "nav-link active" or "nav-link ".
      builder.AddAttribute(sequence + 10, "class", "nav-link " + (isActive ? "active" : null));
      // The lambda captures this call's tab value, and passing this as receiver makes the
      // component re-render after the click.
      builder.AddAttribute(sequence + 11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _activeTab = tab));
      builder.AddContent(sequence + 12, caption);
      builder.CloseElement();
      builder.CloseElement();
    }

    /// <summary>
    /// Leaves the div open; each caller must close it with CloseElement after adding the panel's
    /// contents. It takes sequence numbers sequence to sequence+4, so callers start their next item
    /// five higher.
    /// </summary>
    private static void OpenPanel(RenderTreeBuilder builder, int sequence, string key)
    {
      builder.OpenElement(sequence, "div");
      builder.AddAttribute(sequence + 1, "class", "w-100");
      builder.AddAttribute(sequence + 2, "role", "tabpanel");
      builder.AddAttribute(sequence + 3, "id", "panel-" + key);
      builder.AddAttribute(sequence + 4, "aria-labelledby", "tab-" + key);
    }

    /// <summary>
    /// Takes three sequence numbers; callers step by 4 between headers.
    /// </summary>
    private static void AddHeaderCell(RenderTreeBuilder builder, int sequence, string cssClass, string caption)
    {
      builder.OpenElement(sequence, "th");
      builder.AddAttribute(sequence + 1, "class", cssClass);
      builder.AddContent(sequence + 2, caption);
      builder.CloseElement();
    }

    /// <summary>
    /// Takes two sequence numbers; callers step by 3 between cells.
    /// </summary>
    private static void AddCell(RenderTreeBuilder builder, int sequence, object? content)
    {
      builder.OpenElement(sequence, "td");
      builder.AddContent(sequence + 1, content);
      builder.CloseElement();
    }

    /// <summary>
    /// Takes four sequence numbers; callers step by 5.
    /// </summary>
    private static void AddPartyCell(RenderTreeBuilder builder, int sequence, string partyMaster, int partySize)
    {
      builder.OpenElement(sequence, "td");
      builder.OpenComponent<PartyBadge>(sequence + 1);
      builder.AddComponentParameter(sequence + 2, "PartyMaster", partyMaster);
      builder.AddComponentParameter(sequence + 3, "PartySize", partySize);
      builder.CloseComponent();
      builder.CloseElement();
    }

    /// <summary>
    /// Players panel, with sequence numbers 60 to 124.
    /// </summary>
    private void RenderPlayersPanel(RenderTreeBuilder builder)
    {
      OpenPanel(builder, 60, "players");
      builder.OpenComponent<DataTable<LoggedInAccount>>(65);
      builder.AddAttribute(66, "TableHeader", (RenderFragment)(header =>
      {
        AddHeaderCell(header, 67, "col-2", LoginNameCaption);
        AddHeaderCell(header, 71, "col-2", Resources.Character);
        AddHeaderCell(header, 75, "col-1", Resources.ServerID);
        AddHeaderCell(header, 79, "col-2", Resources.Guild);
        AddHeaderCell(header, 83, "col-2", Resources.Party);
        AddHeaderCell(header, 87, "col-3", Resources.Action);
      }));
      // ItemTemplate is a RenderFragment<T>: the outer lambda receives the row's item and returns
      // the fragment that writes its cells into the row builder.
      builder.AddAttribute(90, "ItemTemplate", (RenderFragment<LoggedInAccount>)(item => row =>
      {
        AddCell(row, 91, item.LoginName);
        // A null character name is shown as the EmptyValue placeholder instead of an empty cell.
        AddCell(row, 94, item.CharacterName ?? Resources.EmptyValue);
        AddCell(row, 97, item.Server);

        row.OpenElement(100, "td");
        row.OpenComponent<GuildLink>(101);
        row.AddComponentParameter(102, "GuildId", item.GuildId);
        row.AddComponentParameter(103, "GuildName", item.GuildName);
        row.AddComponentParameter(104, "EmptyText", Resources.EmptyValue);
        row.CloseComponent();
        row.CloseElement();

        AddPartyCell(row, 106, item.PartyMaster, item.PartySize);

        row.OpenElement(111, "td");
        row.OpenElement(112, "button");
        row.AddAttribute(113, "title", Resources.PageHelpHintStop);
        row.AddAttribute(114, "class", "btn btn-warning btn-sm");
        row.AddAttribute(115, "type", "button");
        // The lambda returns the Task from SetAccountOfflineAsync, so the callback awaits the
        // disconnect before re-rendering.
        row.AddAttribute(116, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetAccountOfflineAsync(item)));
        row.AddMarkupContent(117, "<span class=\"oi oi-bolt\" aria-hidden=\"true\"></span> ");
        row.AddContent(118, Resources.Disconnect);
        row.CloseElement();
        if (IsNetworkAnalyzerAvailable)
        {
          row.OpenElement(119, "a");
          row.AddAttribute(120, "class", "btn btn-secondary btn-sm ms-1");
          row.AddAttribute(121, "title", Resources.AnalyzeTraffic);
          // Uri.EscapeDataString keeps the login name inside one path segment: for example, "a b"
          // becomes "a%20b", and a '/' becomes "%2F". The server value is inserted unescaped.
          row.AddAttribute(122, "href", $"network-analyzer/player/{item.Server}/{Uri.EscapeDataString(item.LoginName)}");
          row.AddMarkupContent(123, "<span class=\"oi oi-pulse\" aria-hidden=\"true\"></span> ");
          row.AddContent(124, Resources.NetworkAnalyzer);
          row.CloseElement();
        }

        row.CloseElement();
      }));
      builder.CloseComponent();
      builder.CloseElement();
    }

    /// <summary>
    /// Offlevel panel, with sequence numbers 125 to 191. Unlike the players table, the guild is
    /// plain text here rather than a GuildLink.
    /// </summary>
    private void RenderOfflevelPanel(RenderTreeBuilder builder)
    {
      OpenPanel(builder, 125, "offlevel");
      builder.OpenComponent<DataTable<OfflineAccount>>(130);
      builder.AddAttribute(131, "TableHeader", (RenderFragment)(header =>
      {
        AddHeaderCell(header, 132, "col-2", LoginNameCaption);
        AddHeaderCell(header, 136, "col-1", Resources.Character);
        AddHeaderCell(header, 140, "col-1", Resources.ServerID);
        AddHeaderCell(header, 144, "col-2", Resources.Guild);
        AddHeaderCell(header, 148, "col-2", Resources.Party);
        AddHeaderCell(header, 152, "col-2", Resources.StartedAt);
        AddHeaderCell(header, 156, "col-2", Resources.Action);
      }));
      builder.AddAttribute(159, "ItemTemplate", (RenderFragment<OfflineAccount>)(item => row =>
      {
        AddCell(row, 160, item.LoginName);
        AddCell(row, 163, item.CharacterName ?? Resources.EmptyValue);
        AddCell(row, 166, item.ServerId);
        AddCell(row, 169, item.GuildName ?? Resources.EmptyValue);
        AddPartyCell(row, 172, item.PartyMaster, item.PartySize);

        row.OpenElement(177, "td");
        // Fixed format, for example "2024-01-05 13:07:09". The " UTC" suffix is literal text; no
        // time zone conversion happens here.
        row.AddContent(178, item.StartedAt.ToString("yyyy-MM-dd HH:mm:ss"));
        row.AddContent(179, " UTC");
        row.CloseElement();

        row.OpenElement(181, "td");
        // AuthorizeView renders ChildContent only for users meeting OperatorPolicy. No
        // NotAuthorized content is given, so other users see an empty action cell.
        row.OpenComponent<AuthorizeView>(182);
        row.AddComponentParameter(183, "Policy", OperatorPolicy);
        row.AddAttribute(184, "ChildContent", (RenderFragment<AuthenticationState>)(context => content =>
        {
          content.OpenElement(185, "button");
          content.AddAttribute(186, "title", Resources.PageHelpHintStop);
          content.AddAttribute(187, "class", "btn btn-warning btn-sm");
          content.AddAttribute(188, "type", "button");
          content.AddAttribute(189, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => StopOfflinePlayerAsync(item)));
          content.AddMarkupContent(190, "<span class=\"oi oi-media-stop\" aria-hidden=\"true\"></span> ");
          content.AddContent(191, Resources.Stop);
          content.CloseElement();
        }));
        row.CloseComponent();
        row.CloseElement();
      }));
      builder.CloseComponent();
      builder.CloseElement();
    }

    /// <summary>
    /// Bots panel, with sequence numbers 192 to 242. It is read-only: there is no action column or
    /// button, and the last header takes the col-3 width.
    /// </summary>
    private void RenderBotsPanel(RenderTreeBuilder builder)
    {
      OpenPanel(builder, 192, "bots");
      builder.OpenComponent<DataTable<BotAccount>>(197);
      builder.AddAttribute(198, "TableHeader", (RenderFragment)(header =>
      {
        AddHeaderCell(header, 199, "col-2", LoginNameCaption);
        AddHeaderCell(header, 203, "col-2", Resources.Character);
        AddHeaderCell(header, 207, "col-1", Resources.ServerID);
        AddHeaderCell(header, 211, "col-2", Resources.Guild);
        AddHeaderCell(header, 215, "col-2", Resources.Party);
        AddHeaderCell(header, 219, "col-3", Resources.StartedAt);
      }));
      builder.AddAttribute(222, "ItemTemplate", (RenderFragment<BotAccount>)(item => row =>
      {
        AddCell(row, 223, item.LoginName);
        AddCell(row, 226, item.CharacterName ?? Resources.EmptyValue);
        AddCell(row, 229, item.ServerId);
        AddCell(row, 232, item.GuildName ?? Resources.EmptyValue);
        AddPartyCell(row, 235, item.PartyMaster, item.PartySize);

        row.OpenElement(240, "td");
        row.AddContent(241, item.StartedAt.ToString("yyyy-MM-dd HH:mm:ss"));
        row.AddContent(242, " UTC");
        row.CloseElement();
      }));
      builder.CloseComponent();
      builder.CloseElement();
    }
  }
}
