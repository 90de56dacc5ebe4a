/*
 * Shows how many configuration-data updates DataUpdateService reports, and links to the data tab
 * of the updates page when there are any. OnInitializedAsync asks the service once and stores the
 * count in _availableUpdates. It clears _isLoading whether the call succeeded or threw.
 * BuildRenderTree turns those two fields into one of four states: loading, no updates, a count
 * with a review button, or not available when the query failed.
 */
using System.Threading.Tasks;
using RENVOLOR.Persistence.Initialization.Updates;
using RENVOLOR.Web.AdminPanel.Properties;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace RENVOLOR.Web.AdminPanel.Components.Dashboard;

/// <summary>
/// Configuration-data updates waiting on the dashboard.
/// </summary>
/// <remarks>
/// This card counts the available updates and points into the Updates page.
/// </remarks>
[Authorize]
public class ConfigurationUpdatesCard : ComponentBase
{
    /// <summary>
    /// Starts true so that a render made while initialization is still awaiting shows the loading
    /// text instead of the not-available text.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// Null means the count is unknown, either because it has not loaded yet or because the query
    /// failed; _isLoading tells the two cases apart.
    /// </summary>
    private int? _availableUpdates;

    [Inject]
    public DataUpdateService UpdateService { get; set; } = default!;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync().ConfigureAwait(true);
        try
        {
            var available = await UpdateService.DetermineAvailableUpdatesAsync().ConfigureAwait(true);
            // Only the size of the returned collection is kept, not the updates themselves.
            _availableUpdates = available.Count;
        }
        catch
        {
            // The dashboard must not fail when the updates cannot be determined; the count stays unknown.
            _availableUpdates = null;
        }
        finally
        {
            // Placed in finally so the success path and the failure path both end the loading
            // state; a thrown query would otherwise leave the card showing loading for good.
            _isLoading = false;
        }
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "section");
        __builder.AddAttribute(1, "class", "card h-100");
        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "card-header d-flex flex-wrap justify-content-between align-items-center gap-2");
        __builder.OpenElement(4, "h2");
        __builder.AddAttribute(5, "class", "h6 mb-0");
        __builder.AddContent(6, Resources.DashboardConfigurationUpdates);
        __builder.CloseElement();
        __builder.AddMarkupContent(7, "\n        ");
        __builder.OpenElement(8, "span");
        __builder.AddAttribute(9, "class", "badge rounded-pill text-bg-light border");
        __builder.AddContent(10, Resources.DashboardAdministratorsOnly);
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(11, "\n    ");
        __builder.OpenElement(12, "div");
        __builder.AddAttribute(13, "class", "card-body d-flex flex-column gap-3");
        // Case order matters here: 0 is matched before "not null", so a count of zero shows the
        // no-updates text and never reaches the count branch.
        switch (_availableUpdates)
        {
            // Each branch has its own range of sequence numbers, so the renderer's diff treats the
            // branches as distinct content when the state changes.
            case 0:
                __builder.OpenElement(20, "span");
                __builder.AddContent(21, Resources.DashboardNoUpdates);
                __builder.CloseElement();
                break;
            // Any other known count, for example 3, renders the number in large type beside the
            // available-updates label, followed by a button to updates?tab=data.
            case not null:
                __builder.OpenElement(22, "div");
                __builder.AddAttribute(23, "class", "d-flex align-items-baseline gap-2");
                __builder.OpenElement(24, "span");
                __builder.AddAttribute(25, "class", "fs-3 fw-semibold");
                __builder.AddContent(26, _availableUpdates);
                __builder.CloseElement();
                __builder.AddMarkupContent(27, "\n                    ");
                __builder.OpenElement(28, "span");
                __builder.AddAttribute(29, "class", "text-body-secondary");
                __builder.AddContent(30, Resources.DashboardUpdatesAvailable);
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(31, "\n                ");
                __builder.OpenElement(32, "a");
                __builder.AddAttribute(33, "title", Resources.PageHelpHintNavigate);
                __builder.AddAttribute(34, "class", "btn btn-primary align-self-start");
                __builder.AddAttribute(35, "href", "updates?tab=data");
                __builder.AddContent(36, Resources.DashboardReviewUpdates);
                __builder.CloseElement();
                break;
            // Only null reaches this branch, and _isLoading decides between still loading and
            // failed.
            default:
                if (_isLoading)
                {
                    __builder.OpenElement(14, "span");
                    __builder.AddAttribute(15, "class", "text-body-secondary");
                    __builder.AddContent(16, Resources.Loading);
                    __builder.CloseElement();
                }
                else
                {
                    __builder.OpenElement(17, "span");
                    __builder.AddAttribute(18, "class", "text-body-secondary");
                    __builder.AddContent(19, Resources.DashboardNotAvailable);
                    __builder.CloseElement();
                }
                break;
        }
        __builder.CloseElement();
        __builder.CloseElement();
    }
}
