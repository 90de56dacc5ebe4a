using RENVOLOR.Web.AdminPanel.Services;

namespace RENVOLOR.Startup;

/// <summary>
/// Restarts the server through the launcher, which starts it again when it exits with
/// <see cref="RENVOLOR.Interfaces.HostSettingsStore.RestartExitCode"/>. Only a server the launcher started ("-deamon") can restart so.
/// </summary>
/// <param name="host">The server host.</param>
internal sealed class ServerRestartService(ServerHost host) : IServerRestartService
{
    /// <inheritdoc />
    public bool IsSupported => host.Options.Daemon;

    /// <inheritdoc />
    public Task RequestRestartAsync(CancellationToken cancellationToken = default)
    {
        host.RequestRestart();
        return Task.CompletedTask;
    }
}
