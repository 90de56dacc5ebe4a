using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using Microsoft.Extensions.Logging.Abstractions;
using Npgsql;
using RENVOLOR.Interfaces;
using RENVOLOR.Launcher;
using RENVOLOR.Startup;
using RENVOLOR.Tests.EntityFramework;
using RENVOLOR.Web.AdminPanel.Auth;

namespace RENVOLOR.Tests.AdminPanel;

/// <summary>The admin panel as the server hosts it on its admin port.</summary>
[Collection(nameof(Server.ServerStartTests))]
public class AdminPanelHostTests
{
    [DatabaseFact]
    public async Task TheServerHostsThePanelBehindItsSignIn()
    {
        var database = new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable(DatabaseFactAttribute.VariableName));
        using var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        var adminPort = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        var settings = new HostSettings
        {
            DatabaseHost = database.Host!, DatabasePort = database.Port, DatabaseUser = database.Username!, DatabasePassword = database.Password ?? string.Empty,
            DatabaseName = "renvolor_panel_" + Guid.NewGuid().ToString("N")[..8], ConnectServerPort = 0, AdminPort = adminPort,
        };
        var options = ServerStartOptions.Parse(ServerStartArguments.For(string.Empty), new Hashtable(), AppContext.BaseDirectory);
        try
        {
            await using var host = new ServerHost(options, settings, NullLoggerFactory.Instance, new StringWriter());
            await host.StartAsync(CancellationToken.None);
            using var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri(options.AdminUrl(settings)) };

            var page = await http.GetStringAsync("/not-found");
            Assert.Contains(RENVOLOR.Web.AdminPanel.Properties.Resources.PageNotFoundDescription, page, StringComparison.Ordinal);

            using var endpoints = JsonDocument.Parse(await http.GetStringAsync(HostSetupEndpoints.EndpointsPath));
            Assert.Equal(Environment.ProcessId, endpoints.RootElement.GetProperty("processId").GetInt32());
        }
        finally
        {
            await using var connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(database.ConnectionString) { Database = "postgres" }.ConnectionString);
            await connection.OpenAsync();
            await using var drop = new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{settings.DatabaseName}\" WITH (FORCE)", connection);
            await drop.ExecuteNonQueryAsync();
        }
    }
}
