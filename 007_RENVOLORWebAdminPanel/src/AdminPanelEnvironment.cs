namespace RENVOLOR.Web.AdminPanel;

/// <summary>How the panel is hosted.</summary>
public static class AdminPanelEnvironment
{
    /// <summary>
    /// Gets or sets a value indicating whether the panel runs inside the server's own process, next to
    /// the game servers it manages; only then are the pages of the host's own setup (e.g. Discord) there.
    /// </summary>
    public static bool IsHostingEmbedded { get; set; }
}
