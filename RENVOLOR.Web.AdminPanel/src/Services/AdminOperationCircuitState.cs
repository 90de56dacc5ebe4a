using Microsoft.AspNetCore.Components.Server.Circuits;
using System.Threading;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>Tracks the enclosing Blazor Server circuit, if any.</summary>
public sealed class AdminOperationCircuitState : CircuitHandler
{
    /// <summary>Gets a value indicating whether the current SignalR circuit is open.</summary>
    public bool IsOpen { get; private set; }

    /// <inheritdoc />
    public override Task OnCircuitOpenedAsync(Circuit circuit, CancellationToken cancellationToken)
    {
        // Only circuit lifecycle events set this. Plain HTTP requests with no circuit therefore
        // see false.
        IsOpen = true;
        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public override Task OnCircuitClosedAsync(Circuit circuit, CancellationToken cancellationToken)
    {
        // Once closed, later operations from this scope are no longer treated as panel calls.
        IsOpen = false;
        return Task.CompletedTask;
    }
}
