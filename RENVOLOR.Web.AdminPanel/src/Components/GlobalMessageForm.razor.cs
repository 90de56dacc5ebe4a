/*
 * Sends a typed text message to one chosen game server or to every started game server, taking the
 * targets from the server dictionary resolved at initialization. The input is cleared before
 * sending and put back when no server qualifies or no send succeeds.
 */
namespace RENVOLOR.Web.AdminPanel.Components;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RENVOLOR.Interfaces;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.Shared.Components.Toast;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

/// <summary>Form to broadcast a message to one or all running game servers through ServerWriteOperations; the targets are taken from the injected game-server catalog.</summary>
[Authorize]
public partial class GlobalMessageForm : ComponentBase
{
    private string _message = string.Empty;
    /// <summary>
    /// The value -1 means all servers; any other value is a server id.
    /// </summary>
    private int _selectedServerId = -1;
    private MessageType _messageType;

    [Parameter] public IList<IManageableServer> Servers { get; set; } = default!;
    [Parameter] public bool Compact { get; set; }
    [Inject] private ServerWriteOperations Operations { get; set; } = default!;
    [Inject] public IServiceProvider ServiceProvider { get; set; } = default!;
    [Inject] public IToastService ToastService { get; set; } = default!;
    private IDictionary<int, IGameServer>? _gameServers;

    protected override void OnInitialized()
    {
        base.OnInitialized();
        // If no such dictionary is registered, this stays null and SendMessageAsync returns
        // without doing anything.
        _gameServers = ServiceProvider.GetService<IDictionary<int, IGameServer>>();
    }

    private async Task SendMessageAsync()
    {
        var message = _message;
        if (string.IsNullOrWhiteSpace(message) || _gameServers is not { } gameServers)
        {
            return;
        }

        _message = string.Empty;

        // A chosen id must exist and be Started. For example, if server 2 is stopped, the list is
        // empty and the user gets an info toast.
        var targets = _selectedServerId != -1
            ? gameServers.TryGetValue(_selectedServerId, out var s) && s.ServerState == ServerState.Started
                ? [s]
                : []
            : gameServers.Values.Where(s => s.ServerState == ServerState.Started).ToList();

        if (targets.Count == 0)
        {
            _message = message;
            ToastService.ShowInfo(Properties.Resources.GlobalMessageNoTarget);
            return;
        }

        // If some sends succeed and others fail, there is no success toast and the input stays
        // cleared. Each failure has already shown its own error toast.
        var sent = 0;
        foreach (var server in targets)
        {
            try
            {
                await Operations.SendMessageAsync(server.Id, message, _messageType, CancellationToken.None).ConfigureAwait(true);
                sent++;
            }
            catch (Exception ex)
            {
                ToastService.ShowError(string.Format(Properties.Resources.GlobalMessageSendFailed, server.Description, ex.Message));
            }
        }

        if (sent == targets.Count)
        {
            ToastService.ShowSuccess(Properties.Resources.GlobalMessageSent);
        }
        else if (sent == 0)
        {
            _message = message;
        }
    }
}
