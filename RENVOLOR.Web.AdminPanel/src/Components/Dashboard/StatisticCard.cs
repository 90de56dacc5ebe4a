/*
 * Renders a card with a title, an icon, a value supplied as a render fragment and, only when
 * given, a secondary line of child content.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace RENVOLOR.Web.AdminPanel.Components.Dashboard;

/// <summary>
/// A single statistic, shown as a small card with a value and optional label.
/// </summary>
[Authorize]
public class StatisticCard : ComponentBase
{
    /// <summary>
    /// Added as a valueless attribute on each element so that stylesheet rules scoped to this
    /// attribute match this card.
    /// </summary>
    private const string CssScope = "b-vjtxqhuwd0";

    [Parameter]
    public string Title { get; set; } = string.Empty;

    [Parameter]
    public string Icon { get; set; } = string.Empty;

    [Parameter]
    public RenderFragment? Value { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "card h-100");
        builder.AddAttribute(2, CssScope);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-body d-flex flex-column gap-1");
        builder.AddAttribute(5, CssScope);

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "d-flex justify-content-between align-items-center text-body-secondary small fw-semibold text-uppercase");
        builder.AddAttribute(8, CssScope);
        builder.OpenElement(9, "h2");
        builder.AddAttribute(10, "class", "h6 mb-0 small fw-semibold");
        builder.AddAttribute(11, CssScope);
        builder.AddContent(12, Title);
        builder.CloseElement();
        builder.AddMarkupContent(13, "\n            ");
        builder.OpenElement(14, "span");
        // Icon is inserted into the class list beside "oi", so callers pass a class name; an empty
        // Icon leaves just "oi" and "text-primary". aria-hidden keeps screen readers from
        // announcing the icon, so only the title is read.
        builder.AddAttribute(15, "class", $"oi {Icon} text-primary");
        builder.AddAttribute(16, "aria-hidden", "true");
        builder.AddAttribute(17, CssScope);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(18, "\n        ");
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "statistic-value");
        builder.AddAttribute(21, CssScope);
        // When Value is null the fragment adds nothing, and the value div stays empty.
        builder.AddContent(22, Value);
        builder.CloseElement();

        // The secondary div is omitted entirely without child content, so no empty element is left
        // in the card's column.
        if (ChildContent is not null)
        {
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "small text-body-secondary");
            builder.AddAttribute(25, CssScope);
            builder.AddContent(26, ChildContent);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }
}
