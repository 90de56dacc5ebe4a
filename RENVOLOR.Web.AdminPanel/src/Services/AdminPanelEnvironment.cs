namespace RENVOLOR.Web.AdminPanel;

/// <summary>
/// What the host of the admin panel offers besides the panel itself; the pages and the navigation
/// show what depends on it only where it exists.
/// </summary>
public static class AdminPanelEnvironment
{
    /// <summary>
    /// Gets or sets a value indicating whether the panel runs embedded in the server process, next to
    /// the game servers, so that its local files (logs, logging configuration, host settings) and
    /// integrations are at hand. The server sets it when it starts the panel.
    /// </summary>
    public static bool IsHostingEmbedded { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the host serves Grafana dashboards under <c>/grafana</c>.
    /// </summary>
    public static bool IsGrafanaAvailable { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this build carries its test tools (e.g. test card payments).
    /// </summary>
    public static bool AreTestToolsAvailable { get; set; }
}
