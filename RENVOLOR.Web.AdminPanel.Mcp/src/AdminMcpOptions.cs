/*
 * Settings for the remote MCP endpoint, extending the shared admin write settings.
 */
using RENVOLOR.Web.AdminPanel.Operations;

namespace RENVOLOR.Web.AdminPanel.Mcp;

public sealed class AdminMcpOptions : AdminWriteSettings
{
    public bool Enabled { get; set; }
    public int RequestsPerMinute { get; set; } = 60;
    public long MaxRequestBodyBytes { get; set; } = 64 * 1024;
}
