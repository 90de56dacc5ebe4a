/*
 * Shows a Castle Siege summary card for the first game server that returns a snapshot.
 * OnInitializedAsync walks CastleSiegeService.AvailableGameServers in their listed order and asks
 * each one for a snapshot. It keeps the first non-null snapshot in _snapshot and skips any server
 * whose call throws. BuildRenderTree reads only that field. With no snapshot it emits nothing, so
 * the card is absent rather than empty; otherwise it renders a header linking to the castle-siege
 * page and a definition list of state, end time, owner and registration count.
 */
using System.Threading.Tasks;
using RENVOLOR.GameLogic.CastleSiege;
using RENVOLOR.Web.AdminPanel.Properties;
using RENVOLOR.Web.AdminPanel.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace RENVOLOR.Web.AdminPanel.Components.Dashboard;

/// <summary>Castle Siege status from the first game-server that provides it.</summary>
[Authorize]
public class CastleSiegeCard : ComponentBase
{
    /// <summary>
    /// Null until a server answers with a snapshot, and it stays null if none does; rendering
    /// relies on this to hide the card.
    /// </summary>
    private CastleSiegeAdministrationSnapshot? _snapshot;

    [Inject]
    public CastleSiegeManagementService CastleSiegeService { get; set; } = default!;

    protected override async Task OnInitializedAsync()
    {
        // ConfigureAwait(true) keeps each continuation on the component's synchronization context,
        // so _snapshot is written on the same context that renders it.
        await base.OnInitializedAsync().ConfigureAwait(true);
        foreach (var gameServer in CastleSiegeService.AvailableGameServers)
        {
            try
            {
                // Servers are queried one after another, not in parallel, so a slow server delays
                // every server listed after it.
                var result = await CastleSiegeService.GetSnapshotAsync(gameServer.Id)
                    .ConfigureAwait(true);
                // A result without a snapshot is passed over like a failure, and the loop moves on
                // to the next server.
                if (result.Snapshot is not null)
                {
                    _snapshot = result.Snapshot;
                    // Stops at the first hit, so later servers are not asked even if they hold
                    // different data.
                    break;
                }
            }
            catch
            {
                // A stopped game-server must not prevent the administration page from loading.
            }
        }
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Copied into a local so that the null check and every later read use the same snapshot.
        var snapshot = _snapshot;
        // Returning before any element is opened leaves the render tree empty, for example when
        // every server threw or the server list is empty.
        if (snapshot is null)
            return;
        __builder.OpenElement(0, "section");
        __builder.AddAttribute(1, "class", "card h-100");
        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "card-header d-flex flex-wrap justify-content-between align-items-center gap-2");
        __builder.OpenElement(4, "h2");
        __builder.AddAttribute(5, "class", "h6 mb-0");
        __builder.AddContent(6, Resources.CastleSiege);
        __builder.CloseElement();
        __builder.AddMarkupContent(7, "\n            ");
        __builder.OpenElement(8, "a");
        __builder.AddAttribute(9, "href", "castle-siege");
        __builder.AddAttribute(10, "class", "small");
        __builder.AddContent(11, Resources.DashboardOpen);
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(12, "\n        ");
        __builder.OpenElement(13, "div");
        __builder.AddAttribute(14, "class", "card-body");
        __builder.OpenElement(15, "dl");
        __builder.AddAttribute(16, "class", "row mb-0");
        __builder.OpenElement(17, "dt");
        __builder.AddAttribute(18, "class", "col-5 fw-normal text-body-secondary");
        __builder.AddContent(19, Resources.CastleSiegeState);
        __builder.CloseElement();
        __builder.AddMarkupContent(20, "\n                ");
        __builder.OpenElement(21, "dd");
        __builder.AddAttribute(22, "class", "col-7 fw-semibold");
        __builder.AddContent(23, snapshot.State);
        __builder.CloseElement();
        __builder.AddMarkupContent(24, "\n                ");
        __builder.OpenElement(25, "dt");
        __builder.AddAttribute(26, "class", "col-5 fw-normal text-body-secondary");
        __builder.AddContent(27, Resources.CastleSiegeEndsUtc);
        __builder.CloseElement();
        __builder.AddMarkupContent(28, "\n                ");
        __builder.OpenElement(29, "dd");
        __builder.AddAttribute(30, "class", "col-7");
        // The standard "u" format writes year-month-day and hour:minute:second followed by a
        // trailing Z.
        __builder.AddContent(31, snapshot.StateEndTimeUtc.ToString("u"));
        __builder.CloseElement();
        __builder.AddMarkupContent(32, "\n                ");
        __builder.OpenElement(33, "dt");
        __builder.AddAttribute(34, "class", "col-5 fw-normal text-body-secondary");
        __builder.AddContent(35, Resources.CastleSiegeOwner);
        __builder.CloseElement();
        __builder.AddMarkupContent(36, "\n                ");
        __builder.OpenElement(37, "dd");
        __builder.AddAttribute(38, "class", "col-7");
        // For an occupied castle this shows the guild name, else the guild id as text, else
        // nothing when both are null; an unoccupied castle shows the localized unoccupied text
        // whatever the owner fields hold.
        __builder.AddContent(39, snapshot.IsOccupied
                   ? snapshot.OwnerGuildName ?? snapshot.OwnerGuildId?.ToString()
                   : Resources.CastleSiegeUnoccupied);
        __builder.CloseElement();
        __builder.AddMarkupContent(40, "\n                ");
        __builder.OpenElement(41, "dt");
        __builder.AddAttribute(42, "class", "col-5 fw-normal text-body-secondary");
        __builder.AddContent(43, Resources.CastleSiegeRegistrations);
        __builder.CloseElement();
        __builder.AddMarkupContent(44, "\n                ");
        __builder.OpenElement(45, "dd");
        __builder.AddAttribute(46, "class", "col-7 mb-0");
        // Only the number of registrations is shown, not their entries.
        __builder.AddContent(47, snapshot.Registrations.Count);
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
    }
}
