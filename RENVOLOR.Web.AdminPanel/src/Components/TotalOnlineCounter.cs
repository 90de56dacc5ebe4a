using System.ComponentModel;
using System.Linq;
using RENVOLOR.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace RENVOLOR.Web.AdminPanel.Components;

/// <summary>
/// Bottom row of the server table: total players across every server still up.
/// </summary>
[Authorize]
public class TotalOnlineCounter : ComponentBase, IDisposable
{
    /// <summary>
    /// Login, game and community servers of this instance; stopped ones are kept visible for
    /// their logs but no longer count.
    /// </summary>
    [Parameter]
    public IList<IManageableServer> Servers { get; set; }

    public void Dispose()
    {
        foreach (var server in Servers)
        {
            server.PropertyChanged -= OnServerPropertyChanged;
        }
    }

    /// <inheritdoc/>
    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        foreach (var server in Servers)
        {
            // Removing first stops repeated parameter sets from attaching the handler twice;
            // removing one that isn't attached does nothing.
            server.PropertyChanged -= OnServerPropertyChanged;
            server.PropertyChanged += OnServerPropertyChanged;
        }
    }

    /// <inheritdoc/>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "tr");
        builder.AddAttribute(1, "class", "info");
        builder.OpenElement(2, "td");
        builder.AddAttribute(3, "colspan", "5");
        builder.OpenElement(4, "span");
        builder.AddContent(5, Properties.Resources.TotalPlayers);
        builder.AddContent(6, ": ");
        // Running servers with 12 and 30 players plus a stopped one with 5 give 42. A null or
        // empty list gives 0, and a total past int.MaxValue throws OverflowException.
        builder.AddContent(7, GetPlayerCount());
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Re-render this component when any server's status or number of the players change.
    /// </summary>
    private async void OnServerPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // An async void handler has no caller to take an exception; dropping one loses a single
        // refresh.
        try
        {
            // PropertyChanged may come from any thread, so the re-render is marshalled onto the
            // renderer's dispatcher.
            await InvokeAsync(StateHasChanged).ConfigureAwait(false);
        }
        catch
        {
            // Ignore exceptions
        }
    }

    /// <summary>
    /// Total players across the instance's servers that are not stopped; identifiers from 65536 on
    /// are left out.
    /// </summary>
    private int GetPlayerCount() =>
        Servers?.Where(s => s.Id < 65536 && s.ServerState != ServerState.Stopped)
            .Sum(s => s.CurrentConnections) ?? 0;
}
