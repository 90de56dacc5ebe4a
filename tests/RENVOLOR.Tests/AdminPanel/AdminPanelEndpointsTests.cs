/*
 * Runs the admin sign-in endpoints on a real web host bound to a free loopback port and talks to
 * them over HTTP. A wrong password must give 401, the right one 200 plus the panel's cookie, and
 * the host-setup endpoint list must report the id and start time of the process that runs it.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Web.AdminPanel.Auth;

namespace RENVOLOR.Tests.AdminPanel;

public class AdminPanelEndpointsTests
{
    [Fact]
    public async Task SignInSetsTheCookieAndTheEndpointListNamesTheProcess()
    {
        var builder = WebApplication.CreateBuilder();
        // Port 0 lets the operating system pick a free port; app.Urls holds the address actually
        // bound only after StartAsync, which is why the client is built after it.
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        builder.Configuration["AdminPanel:Auth:BootstrapUser:LoginName"] = "host";
        builder.Configuration["AdminPanel:Auth:BootstrapUser:Password"] = "Correct-Horse-1";
        builder.Services.AddSingleton<IAdminUserRepository, MemoryAdminUsers>();
        builder.Services.AddAdminPanelAuth(builder.Configuration);
        await using var app = builder.Build();
        app.UseRouting();
        app.UseAdminPanelAuth();
        app.MapAdminPanelAuthEndpoints();
        await app.StartAsync();
        using var http = new HttpClient { BaseAddress = new Uri(app.Urls.First()) };

        // The anonymous object is serialized with the camel-case names loginName and password.
        var refused = await http.PostAsJsonAsync(AdminAuthenticationDefaults.SignInPath, new { loginName = "host", password = "nope" });
        Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
        var signedIn = await http.PostAsJsonAsync(AdminAuthenticationDefaults.SignInPath, new { loginName = "host", password = "Correct-Horse-1" });
        Assert.Equal(HttpStatusCode.OK, signedIn.StatusCode);
        Assert.Contains(signedIn.Headers.GetValues("Set-Cookie"), c => c.StartsWith("RENVOLOR.AdminPanel=", StringComparison.Ordinal));

        using var endpoints = JsonDocument.Parse(await http.GetStringAsync(HostSetupEndpoints.EndpointsPath));
        // The web host runs inside the test process, so its reported process id equals
        // Environment.ProcessId.
        Assert.Equal(Environment.ProcessId, endpoints.RootElement.GetProperty("processId").GetInt32());
        Assert.True(endpoints.RootElement.TryGetProperty("processStartedUtc", out _));
        await app.StopAsync();
    }
}
