namespace RENVOLOR.Web.AdminPanel;

/// <summary>
/// Hosts the admin panel in a program: the server's Program builds a <see cref="WebApplication"/>
/// on the AdminUrl, calls <see cref="AddAdminPanel"/> before <c>Build()</c> and
/// <see cref="UseAdminPanel"/> after it.
/// </summary>
public static class AdminPanelHostExtensions
{
    /// <summary>Registers the services of the panel, as its <see cref="Startup"/> names them.</summary>
    public static Startup AddAdminPanel(this WebApplicationBuilder builder)
    {
        var startup = new Startup(builder.Configuration);
        startup.ConfigureServices(builder.Services);
        return startup;
    }

    /// <summary>Builds the request pipeline and endpoints of the panel.</summary>
    public static WebApplication UseAdminPanel(this WebApplication app, Startup startup)
    {
        startup.Configure(app, app.Environment);
        return app;
    }
}
