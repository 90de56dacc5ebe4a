namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// Restarts the server program which hosts the panel, so that settings read at startup take
/// effect. The host program provides it where it can restart itself.
/// </summary>
public interface IServerRestartService
{
    /// <summary>True, if the host can restart itself.</summary>
    bool IsSupported { get; }

    /// <summary>Asks the host to restart; the panel goes away with it.</summary>
    Task RequestRestartAsync(CancellationToken cancellationToken = default);
}
