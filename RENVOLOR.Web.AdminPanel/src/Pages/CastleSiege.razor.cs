using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.CastleSiege;
using RENVOLOR.Web.AdminPanel.Services;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// The castle siege of a game server (<c>castle-siege</c>, the link of the dashboard card): its state, owner and guild
/// registrations with their marks; forces the state, resets the cycle and removes registrations.
/// </summary>
[Authorize]
public partial class CastleSiege : ComponentBase
{
    private static readonly CastleSiegeState[] States = [CastleSiegeState.Remain, CastleSiegeState.Siege, CastleSiegeState.End, CastleSiegeState.Complete];

    private CastleSiegeAdministrationSnapshot? _snapshot;
    private string? _message;
    private int _serverId;

    [Inject]
    private CastleSiegeManagementService CastleSiegeService { get; set; } = null!;

    /// <inheritdoc />
    protected override Task OnInitializedAsync()
    {
        _serverId = CastleSiegeService.AvailableGameServers.FirstOrDefault()?.Id ?? 0;
        return LoadAsync();
    }

    private Task ChangeServerAsync(ChangeEventArgs e)
    {
        _serverId = int.Parse((string)e.Value!);
        _message = null;
        return LoadAsync();
    }

    private async Task LoadAsync()
    {
        var result = await CastleSiegeService.GetSnapshotAsync(_serverId).ConfigureAwait(true);
        _snapshot = result.Snapshot;
        if (_snapshot is null)
        {
            _message = $"No castle siege: {result.Error}";
        }
    }

    private async Task RunAsync(ValueTask<CastleSiegeAdministrationResult> action)
    {
        var result = await action.ConfigureAwait(true);
        _message = result.IsSuccess ? "Done." : $"Refused: {result.Error}";
        await LoadAsync().ConfigureAwait(true);
    }
}
