/*
 * Tests the admin panel login and the rules for administrator accounts, using an in-memory user
 * repository and the auth services registered from configuration. The first two tests seed a
 * bootstrap user from the configured login name and password, then log in through a login service
 * taken from a scope. The third test calls the repository directly to check when an administrator
 * may be demoted or deleted.
 */
using System.Security.Claims;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Web.AdminPanel.Auth;

namespace RENVOLOR.Tests.AdminPanel;

public class AdminLoginTests
{
    [Fact]
    public async Task BootstrapAdminLogsInAndWrongPasswordIsRefused()
    {
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["AdminPanel:Auth:BootstrapUser:LoginName"] = "host",
            ["AdminPanel:Auth:BootstrapUser:Password"] = "Correct-Horse-1",
        }).Build();
        var services = new ServiceCollection().AddLogging();
        services.AddSingleton<IAdminUserRepository, MemoryAdminUsers>();
        services.AddAdminPanelAuth(configuration);
        await using var provider = services.BuildServiceProvider();
        foreach (var hosted in provider.GetServices<IHostedService>())
        {
            // No host runs here, so the hosted services are started by hand; the second test
            // instead calls the bootstrap provider's initialization directly.
            await hosted.StartAsync(default);
        }

        using var scope = provider.CreateScope();
        var login = scope.ServiceProvider.GetRequiredService<AdminLoginService>();

        var wrong = await login.LoginAsync("host", "wrong-password");
        Assert.Equal(AdminLoginStatus.InvalidCredentials, wrong.Status);
        Assert.Null(wrong.Claims);

        // The configured login name is "host", so logging in as "HOST" only succeeds if the name
        // match ignores case.
        var ok = await login.LoginAsync("HOST", "Correct-Horse-1");
        Assert.Equal(AdminLoginStatus.Succeeded, ok.Status);
        // A successful login must carry the bootstrap user's fixed id as its name identifier and
        // the Administrator role.
        Assert.Contains(ok.Claims!, c => c.Type == ClaimTypes.NameIdentifier && c.Value == AdminRoles.BootstrapUserId.ToString());
        Assert.Contains(ok.Claims!, c => c.Type == ClaimTypes.Role && c.Value == AdminRoles.Administrator);
    }

    [Fact]
    public async Task RepeatedWrongPasswordsLockTheAccount()
    {
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["AdminPanel:Auth:MaxFailedAccessAttempts"] = "2",
            ["AdminPanel:Auth:BootstrapUser:LoginName"] = "host",
            ["AdminPanel:Auth:BootstrapUser:Password"] = "Correct-Horse-1",
        }).Build();
        var services = new ServiceCollection().AddLogging();
        services.AddSingleton<IAdminUserRepository, MemoryAdminUsers>();
        services.AddAdminPanelAuth(configuration);
        await using var provider = services.BuildServiceProvider();
        await provider.GetRequiredService<BootstrapAdminUserProvider>().InitializeAsync();
        var login = provider.CreateScope().ServiceProvider.GetRequiredService<AdminLoginService>();

        Assert.Equal(AdminLoginStatus.InvalidCredentials, (await login.LoginAsync("host", "wrong")).Status);
        Assert.Equal(AdminLoginStatus.LockedOut, (await login.LoginAsync("host", "wrong")).Status);
        Assert.Equal(AdminLoginStatus.LockedOut, (await login.LoginAsync("host", "Correct-Horse-1")).Status);
    }

    [Fact]
    public async Task TheBootstrapAdminMayLoseTheRoleOrGoWhileAnotherAdministratorRemains()
    {
        IAdminUserRepository users = new MemoryAdminUsers();
        var bootstrap = new AdminUser { Id = AdminRoles.BootstrapUserId, LoginName = "host", Roles = AdminRoles.Administrator };
        var other = new AdminUser { Id = Guid.NewGuid(), LoginName = "other", Roles = AdminRoles.Administrator };
        await users.AddAsync(bootstrap);
        await users.AddAsync(other);

        // Demoting other is refused while bootstrap is still an Administrator, so the test expects
        // the bootstrap user not to count as a remaining administrator.
        Assert.Equal(AdminUserMutationResult.LastAdministrator, await users.TrySetRoleAsync(other.Id, AdminRoles.Viewer));
        Assert.Equal(AdminUserMutationResult.Succeeded, await users.TrySetRoleAsync(bootstrap.Id, AdminRoles.Viewer));
        Assert.Equal(AdminUserMutationResult.Succeeded, await users.TrySetRoleAsync(bootstrap.Id, AdminRoles.Administrator));
        // Bootstrap is deleted with other's id as the second argument. After that, other is the
        // only administrator and still cannot be demoted.
        Assert.Equal(AdminUserMutationResult.Succeeded, await users.TryDeleteAsync(bootstrap.Id, other.Id));
        Assert.Equal(AdminUserMutationResult.LastAdministrator, await users.TrySetRoleAsync(other.Id, AdminRoles.Viewer));
    }
}
