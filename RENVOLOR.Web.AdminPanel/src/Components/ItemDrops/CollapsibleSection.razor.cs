/*
 * Renders a card whose header toggles the card body open and closed when clicked. The starting
 * state is taken from InitiallyExpanded once, on the first parameter pass. After that, only clicks
 * flip the private flag. When collapsed, the body, including the description and child content, is
 * left out of the render tree entirely.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace RENVOLOR.Web.AdminPanel.Components.ItemDrops;

[Authorize]
public class CollapsibleSection : ComponentBase
{
    private bool _isExpanded;
    /// <summary>
    /// Ensures InitiallyExpanded is read only once, so a parent re-render that passes parameters
    /// again does not undo the user's toggle.
    /// </summary>
    private bool _initialized;

    [Parameter] public string Title { get; set; } = string.Empty;
    [Parameter] public string? Description { get; set; }
    [Parameter] public string? Badge { get; set; }
    [Parameter] public bool InitiallyExpanded { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        if (!_initialized)
        {
            _isExpanded = InitiallyExpanded;
            _initialized = true;
        }
    }

    private void Toggle() => _isExpanded = !_isExpanded;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals that the renderer diffs on, so each must stay unique
        // and in source order when elements are added.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "card mb-3");

        // Clickable header with chevron, title and optional badge
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "card-header d-flex align-items-center collapsible-section__header");
        builder.AddAttribute(4, "role", "button");
        builder.AddAttribute(5, "aria-expanded", _isExpanded);
        // Because the callback is created with this component as receiver, the component
        // re-renders after Toggle runs.
        builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Toggle));

        // For example, when expanded the span gets the class "oi oi-chevron-bottom me-2".
        var chevron = _isExpanded ? "oi-chevron-bottom" : "oi-chevron-right";
        builder.OpenElement(7, "span");
        builder.AddAttribute(8, "class", $"oi {chevron} me-2");
        builder.AddAttribute(9, "aria-hidden", "true");
        builder.CloseElement();

        builder.AddMarkupContent(10, "\n        ");

        builder.OpenElement(11, "h5");
        builder.AddAttribute(12, "class", "mb-0 flex-grow-1");
        builder.AddContent(13, Title);
        builder.CloseElement();

        // Only null hides the badge; an empty string still renders an empty badge span.
        if (Badge is not null)
        {
            builder.OpenElement(14, "span");
            builder.AddAttribute(15, "class", "badge bg-secondary");
            builder.AddContent(16, Badge);
            builder.CloseElement();
        }

        builder.CloseElement();

        // Body, only rendered while expanded
        if (_isExpanded)
        {
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "card-body");

            // Whitespace-only descriptions are skipped, unlike Badge.
            if (!string.IsNullOrWhiteSpace(Description))
            {
                builder.OpenElement(19, "p");
                builder.AddAttribute(20, "class", "text-muted small");
                builder.AddContent(21, Description);
                builder.CloseElement();
            }

            builder.AddContent(22, ChildContent);
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
