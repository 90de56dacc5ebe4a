using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components.Toast;
using RENVOLOR.Web.Shared.Models;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Lists every plug-in of this season with whether it is active, switches it on and off through
/// <see cref="PluginWriteOperations.SetActiveAsync"/> and opens the settings of the plug-ins which have them.
/// </summary>
[Authorize("RENVOLOR.Administrator")]
public partial class PlugInList : ComponentBase
{
    private Type? _settingsType;
    private bool _busy;

    [Inject]
    private PlugInController Controller { get; set; } = null!;

    [Inject]
    private PluginWriteOperations PluginOperations { get; set; } = null!;

    [Inject]
    private IToastService ToastService { get; set; } = null!;

    private async Task SetActiveAsync(PlugInConfigurationViewItem item, bool active)
    {
        _busy = true;
        try
        {
            // The server asks for a confirmation token first; the call is repeated with it.
            var token = (await PluginOperations.SetActiveAsync(item.TypeId, active).ConfigureAwait(true))["confirmationToken"]?.GetValue<string>();
            if (token is not null)
            {
                await PluginOperations.SetActiveAsync(item.TypeId, active, true, token).ConfigureAwait(true);
            }

            item.IsActive = active;
            ToastService.ShowSuccess($"{item.PlugInName}: {(active ? "on" : "off")}.");
        }
        catch (Exception ex)
        {
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            _busy = false;
        }
    }
}
