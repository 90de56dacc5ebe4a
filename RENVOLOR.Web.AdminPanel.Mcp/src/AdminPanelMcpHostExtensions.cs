using Microsoft.AspNetCore.Builder;

namespace RENVOLOR.Web.AdminPanel.Mcp;

/// <summary>
/// Hosts the admin panel together with its MCP endpoint ("/mcp"): the server's Program calls
/// <see cref="AddAdminPanelWithMcp"/> before <c>Build()</c> and <see cref="UseAdminPanelWithMcp"/> after it.
/// </summary>
public static class AdminPanelMcpHostExtensions
{
    /// <summary>Registers the panel and the MCP server (configuration section "AdminPanel:Mcp").</summary>
    public static Startup AddAdminPanelWithMcp(this WebApplicationBuilder builder)
    {
        var startup = builder.AddAdminPanel();
        builder.Services.AddAdminMcp(builder.Configuration);
        return startup;
    }

    /// <summary>Builds the panel's pipeline with the MCP protection in front and maps "/mcp".</summary>
    public static WebApplication UseAdminPanelWithMcp(this WebApplication app, Startup startup)
    {
        app.UseAdminMcpProtection();
        app.UseAdminPanel(startup);
        app.MapAdminMcp();
        return app;
    }
}
