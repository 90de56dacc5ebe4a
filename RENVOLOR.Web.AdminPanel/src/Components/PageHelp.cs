using System;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.AdminPanel.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;

namespace RENVOLOR.Web.AdminPanel.Components;

/// <summary>
/// A collapsible per-page help panel: what the page is, how to use it and its guard-rails, keyed to
/// the current route. Collapsed by default <em>but with</em> a readable one-line
/// <see cref="Summary"/> always showing in the header, so the panel conveys at a glance what the
/// page is and does. The full <see cref="Text"/> — plus any child content and the guide line for the
/// page's task area — appears only when expanded. <see cref="ChildContent"/> exists for the rare page
/// with structured help (a list, a link) rather than a flat paragraph.
/// </summary>
[Authorize]
public class PageHelp : ComponentBase
{
    /// <summary>The scope attribute that ties the rendered elements to the component's isolated styles.</summary>
    private const string ScopeAttribute = "b-p64s5t7yez";

    /// <summary>The route this panel was rendered for — used as the panel's key so it is replaced wholesale on navigation (see <c>OnParametersSet</c>).</summary>
    private string _route = string.Empty;

    /// <summary>The guide line for the page's task area, resolved from navigation groups in <see cref="OnParametersSet"/>.</summary>
    private string? _intro;

    /// <summary>The full help text — the "how to use it" part behind the one-line teaser.</summary>
    [Parameter] public string? Text { get; set; }

    /// <summary>
    /// The <em>standalone</em> teaser shown in the header. When left empty it derives from
    /// <see cref="Text"/> — its first sentence — so a page that passes only a paragraph still gets a
    /// proper teaser (see <see cref="FirstSentence"/>).
    /// </summary>
    [Parameter] public string? Summary { get; set; }

    /// <summary>Optional extra content (lists, links) shown below the text when expanded.</summary>
    [Parameter] public RenderFragment? ChildContent { get; set; }

    /// <summary>The teaser shown at a reader glance: <see cref="Summary"/> when set, otherwise
    /// <see cref="Text"/>'s first sentence.</summary>
    public string? SummaryLine => Summary is { Length: > 0 } ? Summary : FirstSentence(Text);

    [Inject] private NavigationManager Navigation { get; set; } = null!;

    /// <summary>
    /// Returns the first sentence of <paramref name="text"/> — everything up to and including the
    /// first <c>". "</c> terminator — trimmed. Returns the whole trimmed text when it has no such
    /// terminator (a single short sentence), and <see langword="null"/> for an empty value.
    /// </summary>
    public static string? FirstSentence(string? text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return null;
        }

        string trimmed = text.Trim();
        // Ordinal search for a period followed by a space, so a trailing period or "3.5" never
        // splits.
        int index = trimmed.IndexOf(". ", StringComparison.Ordinal);
        // A match at index 0 is ignored; the slice keeps the period, dropping the space: "Lists
        // users. Click a row." gives "Lists users.".
        return index > 0 ? trimmed[..(index + 1)] : trimmed;
    }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        // Drop query and fragment so "users/42?tab=roles" keys and looks up as "users/42", and a
        // query-only change keeps the same key.
        _route = Navigation.ToBaseRelativePath(Navigation.Uri).Split('?', '#')[0];
        // Null when the route belongs to no navigation group.
        string? groupId = AdminNavCatalog.FindGroupOf(_route)?.Id;
        _intro = AdminNavGroupIntros.For(groupId);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "details");
        builder.AddAttribute(1, "class", "card mb-3 page-help");
        builder.AddAttribute(2, "id", "page-help");
        // Isolated styles match only elements carrying this attribute, so every element, including
        // the raw markup below, must carry it.
        builder.AddAttribute(3, ScopeAttribute);
        // A new route gives a new key, so Blazor replaces the details element and the panel opens
        // collapsed on every page.
        builder.SetKey(_route);

        builder.OpenElement(4, "summary");
        builder.AddAttribute(5, "class", "card-header page-help__summary");
        builder.AddAttribute(6, "title", Resources.PageHelpToggleHint);
        builder.AddAttribute(7, ScopeAttribute);
        // Raw markup bypasses the builder, so the scope attribute is spliced into the string by
        // hand.
        builder.AddMarkupContent(8, "<span class=\"oi oi-info page-help__icon\" aria-hidden=\"true\" " + ScopeAttribute + "></span>\n        ");

        builder.OpenElement(9, "span");
        builder.AddAttribute(10, "class", "page-help__label");
        builder.AddAttribute(11, ScopeAttribute);
        builder.AddContent(12, Resources.PageHelpTitle);
        builder.CloseElement();

        string? summaryLine = SummaryLine;
        // With no summary and no text, the header shows only the icon and title.
        if (summaryLine is { Length: > 0 })
        {
            // Sequence numbers stay fixed literals even inside conditionals, so the renderer can
            // diff branches correctly.
            builder.OpenElement(13, "span");
            builder.AddAttribute(14, "class", "page-help__line");
            builder.AddAttribute(15, ScopeAttribute);
            builder.AddContent(16, summaryLine);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.AddMarkupContent(17, "\n    ");

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "card-body page-help__body");
        builder.AddAttribute(20, ScopeAttribute);

        // Whitespace-only text is skipped, matching FirstSentence.
        if (!string.IsNullOrWhiteSpace(Text))
        {
            builder.OpenElement(21, "p");
            builder.AddAttribute(22, "class", "page-help__text");
            builder.AddAttribute(23, ScopeAttribute);
            builder.AddContent(24, Text);
            builder.CloseElement();
        }

        if (ChildContent != null)
        {
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "page-help__more");
            builder.AddAttribute(27, ScopeAttribute);
            builder.AddContent(28, ChildContent);
            builder.CloseElement();
        }

        string? intro = _intro;
        if (intro is { Length: > 0 })
        {
            builder.OpenElement(29, "p");
            builder.AddAttribute(30, "class", "page-help__intro small text-body-secondary mb-0");
            builder.AddAttribute(31, ScopeAttribute);
            builder.AddContent(32, intro);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }
}
