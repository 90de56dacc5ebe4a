/*
 * Starts an ASP.NET Core web host for the admin panel and its MCP endpoint on the instance's admin
 * URL. It registers this host's own objects as singletons (servers, login server, persistence
 * provider, configuration source and plug-in manager), so the panel works on the live instances.
 * StartAdminPanelAsync runs as a host step and StopAdminPanelAsync as a stop step, and the
 * _adminPanel field carries the running app from one to the other. When the panel's host begins
 * stopping, the server's stop token is cancelled as well.
 */
namespace RENVOLOR.Startup;

using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components.Server.Circuits;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Console;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.EntityFramework.AdminAuth;
using RENVOLOR.Persistence.Initialization.Updates;
using RENVOLOR.PlugIns;
using RENVOLOR.Web.AdminPanel;
using RENVOLOR.Web.AdminPanel.Mcp;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// The admin panel with its MCP endpoint on the admin address of this season instance, given the
/// servers, the database and the game configuration of this host.
/// </summary>
public sealed partial class ServerHost
{
    /// <summary>
    /// Set only after the app has started, and cleared on stop; while it is null the stop step does
    /// nothing.
    /// </summary>
    private WebApplication? _adminPanel;

    partial void AddAdminPanelSteps(List<Func<CancellationToken, Task>> steps) => steps.Add(this.StartAdminPanelAsync);

    partial void AddStopSteps(List<Func<CancellationToken, Task>> steps) => steps.Add(this.StopAdminPanelAsync);

    private async Task StartAdminPanelAsync(CancellationToken cancellationToken)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            ApplicationName = typeof(Startup).Assembly.GetName().Name,
            ContentRootPath = AppContext.BaseDirectory,
        });
        builder.WebHost.UseUrls(this.Options.AdminUrl(this.Settings));
        // Microsoft categories are held at Warning, and the levels from the configuration's
        // Serilog section are added after this filter.
        builder.Logging.AddFilter("Microsoft", LogLevel.Warning)
            .AddConsole(console => console.FormatterName = ServerLogFormatter.FormatterName).AddConsoleFormatter<ServerLogFormatter, ConsoleFormatterOptions>().AddServerLogLevels(builder.Configuration);

        var services = builder.Services;
        services.AddSingleton<IServerProvider>(this);
        services.AddSingleton(this.GameServers);
        services.AddSingleton(this.Servers);
        services.AddSingleton<IServerRestartService>(new ServerRestartService(this));
        services.AddSingleton<ILoginServer>(this.LoginServer);
        // The null-forgiving operators here and below need the database and game-server steps to
        // have run first, and StartAsync runs them in that order.
        services.AddSingleton<IPersistenceContextProvider>(this.PersistenceContextProvider!);
        // Registered again under its migration interface, so services that ask for it get this
        // same provider instance.
        if (this.PersistenceContextProvider is IMigratableDatabaseContextProvider migratable)
        {
            services.AddSingleton(migratable);
        }

        services.AddSingleton<IDataSource<GameConfiguration>>(this.ConfigurationSource!);
        services.AddSingleton<PlugInManager>(this.PlugInManager!);
        services.AddSingleton<DataUpdateService>();
        services.AddSingleton(TimeProvider.System);
        // The panel's own operation context and audit storage, registered before the panel's
        // defaults, which refuse every operation.
        services.AddAdminUserRepository();
        services.AddScoped<AdminOperationCircuitState>();
        // The scoped state object doubles as the circuit handler, so each circuit's events reach
        // the same instance that the operation context uses.
        services.AddScoped<CircuitHandler>(sp => sp.GetRequiredService<AdminOperationCircuitState>());
        services.AddScoped<IAdminOperationContext, AdminOperationContext>();
        var logAccess = new AdminLogAccess { LocalFilesAvailable = true };
        services.AddSingleton(logAccess);
        AdminPanelEnvironment.IsHostingEmbedded = true;
        var startup = builder.AddAdminPanelWithMcp();

        // The panel serves the log files of the logs folder beside the host settings file (/logs).
        Directory.CreateDirectory(logAccess.DirectoryPath);
        var app = builder.Build();
        app.UseWebsitePrefix();
        app.UseAdminPanelWithMcp(startup);
        await app.StartAsync(cancellationToken).ConfigureAwait(false);
        // If StartAsync throws, the app is never stored, so the stop step skips it.
        this._adminPanel = app;

        // The launcher's shutdown request (/api/internal/shutdown) stops the panel's host: the server follows.
        app.Lifetime.ApplicationStopping.Register(this._stopRequested.Cancel);
        this._logger.LogInformation("The admin panel runs on {AdminUrl}.", this.Options.AdminUrl(this.Settings));
    }

    private async Task StopAdminPanelAsync(CancellationToken cancellationToken)
    {
        if (this._adminPanel is { } app)
        {
            // Cleared before the awaits, so a second stop call that comes during stopping finds
            // null and does not stop or dispose the app twice.
            this._adminPanel = null;
            await app.StopAsync(cancellationToken).ConfigureAwait(false);
            await app.DisposeAsync().ConfigureAwait(false);
        }
    }
}
