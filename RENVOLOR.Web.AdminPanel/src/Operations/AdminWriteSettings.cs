namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>Safety gates for MCP database writes.</summary>
public class AdminWriteSettings
{
    /// <summary>When true (the default) MCP writes are refused.</summary>
    public bool ReadOnly { get; set; } = true;

    /// <summary>Maximum targets accepted by a bulk action.</summary>
    public int MaxBulkSize { get; set; } = 100;

    /// <summary>
    /// Defaults to 1024 * 1024 = 1,048,576. The property is settable, so a host can override that
    /// default.
    /// </summary>
    public int MaxPanelPluginConfigurationLength { get; set; } = 1024 * 1024;

    /// <summary>Optional production strings for panel-managed plug-in
    /// settings, keyed by safe file ID. Empty lists allow normal strings.</summary>
    public Dictionary<string, string[]> AllowedPluginWrites { get; set; } =
        new(StringComparer.OrdinalIgnoreCase);
}
