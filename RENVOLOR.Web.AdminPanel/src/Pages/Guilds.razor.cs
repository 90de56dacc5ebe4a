/*
 * Renders the guild list page: the usual title, breadcrumb, heading and help text, then a
 * DataTable of GuildListItem rows. The table has a four-column header, a search row and a row
 * template. The search box reads and writes SearchFilter on the injected guild service, so the
 * filter text lives on that service rather than on the page. Each row shows the guild's logo and a
 * link to its detail page, its member count, its score and an alliance link.
 */
using RENVOLOR.Web.AdminPanel.Components;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.Shared.Components;
using RENVOLOR.Web.Shared.Components.Form;
using RENVOLOR.Web.Shared.Models;
using RENVOLOR.Web.Shared.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Administration list of guilds: the game's clans, with their member
/// count, score and alliance.
/// </summary>
[Route("/guilds")]
[Authorize]
public class Guilds : ComponentBase
{
    /// <summary>
    /// Set by Blazor's property injection before the first render. The null! initializer only
    /// silences the nullable warning, so the property must not be read in a constructor.
    /// </summary>
    [Inject]
    private IGuildService _guildService
    {
        get; set;
    } = null!;

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
        {
            titleBuilder.AddContent(2, "RENVOLOR: ");
            titleBuilder.AddContent(3, Resources.Guilds);
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(4, "\n");

        builder.OpenComponent<Breadcrumb>(5);
        builder.AddComponentParameter(6, "IsFirstFromRoot", true);
        builder.AddComponentParameter(7, "Caption", Resources.Guilds);
        builder.CloseComponent();
        builder.AddMarkupContent(8, "\n");

        builder.OpenElement(9, "h1");
        builder.AddContent(10, Resources.Guilds);
        builder.CloseElement();
        builder.AddMarkupContent(11, "\n");

        builder.OpenComponent<PageHelp>(12);
        builder.AddComponentParameter(13, "Text", Resources.PageHelpTextGuilds);
        builder.CloseComponent();
        builder.AddMarkupContent(14, "\n\n\n");

        builder.OpenElement(15, "div");
        // The three fragments below are passed as the TableHeader, FilterHeader and ItemTemplate
        // parameters. The header classes col-3, col-1, col-1 and col-3 size the guild, members,
        // score and alliance columns.
        builder.OpenComponent<DataTable<GuildListItem>>(16);
        builder.AddAttribute(17, "TableHeader", (RenderFragment)(headerBuilder =>
        {
            headerBuilder.OpenElement(18, "th");
            headerBuilder.AddAttribute(19, "class", "col-3");
            headerBuilder.AddContent(20, Resources.Guild);
            headerBuilder.CloseElement();
            headerBuilder.AddMarkupContent(21, "\n            ");
            headerBuilder.OpenElement(22, "th");
            headerBuilder.AddAttribute(23, "class", "col-1");
            headerBuilder.AddContent(24, Resources.Members);
            headerBuilder.CloseElement();
            headerBuilder.AddMarkupContent(25, "\n            ");
            headerBuilder.OpenElement(26, "th");
            headerBuilder.AddAttribute(27, "class", "col-1");
            headerBuilder.AddContent(28, Resources.Score);
            headerBuilder.CloseElement();
            headerBuilder.AddMarkupContent(29, "\n            ");
            headerBuilder.OpenElement(30, "th");
            headerBuilder.AddAttribute(31, "class", "col-3");
            headerBuilder.AddContent(32, Resources.Alliance);
            headerBuilder.CloseElement();
        }));
        builder.AddAttribute(33, "FilterHeader", (RenderFragment)(filterBuilder =>
        {
            filterBuilder.OpenElement(34, "th");
            // colspan 4 stretches the search box across all four header columns, so it has to
            // change whenever a column is added or removed.
            filterBuilder.AddAttribute(35, "colspan", "4");
            filterBuilder.OpenElement(36, "div");
            filterBuilder.AddAttribute(37, "class", "input-group");
            filterBuilder.AddMarkupContent(38, "<span class=\"input-group-text\"><span class=\"oi oi-magnifying-glass\" aria-hidden=\"true\"></span></span>\n                    ");
            filterBuilder.OpenElement(39, "input");
            filterBuilder.AddAttribute(40, "class", "form-control small");
            filterBuilder.AddAttribute(41, "type", "search");
            filterBuilder.AddAttribute(42, "autofocus");
            filterBuilder.AddAttribute(43, "placeholder", Resources.Search + " ...");
            // The box is filled from whatever filter text the service currently holds, so a filter
            // typed earlier is shown again on re-render.
            filterBuilder.AddAttribute(44, "value", BindConverter.FormatValue(_guildService.SearchFilter));
            // Binding to oninput instead of onchange writes each keystroke to the service at once.
            // For example, typing "ab" sets SearchFilter to "a" and then to "ab".
            filterBuilder.AddAttribute(
                45,
                "oninput",
                EventCallback.Factory.CreateBinder(
                    this,
                    value => _guildService.SearchFilter = value,
                    _guildService.SearchFilter));
            // Tells the renderer that the oninput event updates the value attribute, so the value
            // typed by the user is recorded and not overwritten on the next render.
            filterBuilder.SetUpdatesAttributeName("value");
            filterBuilder.CloseElement();
            filterBuilder.CloseElement();
            filterBuilder.CloseElement();
        }));
        // Called with one GuildListItem per row. The item is captured by the inner lambda, so
        // every frame of that row reads from the same item.
        builder.AddAttribute(46, "ItemTemplate", (RenderFragment<GuildListItem>)(item => rowBuilder =>
        {
            rowBuilder.OpenElement(47, "td");
            rowBuilder.OpenElement(48, "span");
            rowBuilder.AddAttribute(49, "class", "d-inline-flex align-items-center");
            rowBuilder.OpenComponent<GuildLogo>(50);
            rowBuilder.AddComponentParameter(51, "Logo", item.Logo);
            // The logo is drawn at size 20 with a right margin, placing it inline just before the
            // guild name.
            rowBuilder.AddComponentParameter(52, "Size", 20);
            rowBuilder.AddComponentParameter(53, "Class", "me-2 border rounded-1");
            rowBuilder.CloseComponent();
            rowBuilder.AddMarkupContent(54, "\n                    ");
            rowBuilder.OpenComponent<NavLink>(55);
            // The href has no leading slash, so it resolves against the app's base URI. For
            // example, an Id of 42 links to guild/42.
            rowBuilder.AddComponentParameter(56, "href", $"guild/{item.Id}");
            rowBuilder.AddAttribute(57, "ChildContent", (RenderFragment)(linkBuilder =>
            {
                linkBuilder.AddContent(58, item.Name);
            }));
            rowBuilder.CloseComponent();
            // Closes the span that groups the logo and link, then the first cell.
            rowBuilder.CloseElement();
            rowBuilder.CloseElement();
            rowBuilder.AddMarkupContent(59, "\n            ");
            rowBuilder.OpenElement(60, "td");
            rowBuilder.AddContent(61, item.MemberCount);
            rowBuilder.CloseElement();
            rowBuilder.AddMarkupContent(62, "\n            ");
            rowBuilder.OpenElement(63, "td");
            rowBuilder.AddContent(64, item.Score);
            rowBuilder.CloseElement();
            rowBuilder.AddMarkupContent(65, "\n            ");
            rowBuilder.OpenElement(66, "td");
            // AllianceGuildId and AllianceName are passed as given, together with
            // Resources.EmptyValue as EmptyText. This page itself does not test whether the guild
            // has an alliance.
            rowBuilder.OpenComponent<AllianceLink>(67);
            rowBuilder.AddComponentParameter(68, "AllianceId", item.AllianceGuildId);
            rowBuilder.AddComponentParameter(69, "AllianceName", item.AllianceName);
            rowBuilder.AddComponentParameter(70, "EmptyText", Resources.EmptyValue);
            rowBuilder.CloseComponent();
            rowBuilder.CloseElement();
        }));
        // Closes the DataTable component, then the wrapping div opened before it.
        builder.CloseComponent();
        builder.CloseElement();
    }
}
