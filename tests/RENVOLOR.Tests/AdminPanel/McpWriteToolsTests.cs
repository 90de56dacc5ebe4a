/*
 * Calls the admin write operations behind the MCP tools directly, against a started server, for
 * configuration items, global rates and characters. WithServicesAsync builds a service provider
 * from the host's servers, persistence, configuration source and plug-in manager, plus a Caller of
 * the given role. Each test resolves an operations class from a scope of that provider. Every
 * change goes through ApplyAsync, where a preview call returns a confirmation token and a second
 * call applies the change with it. Results are read back from the configuration source or from a
 * new player context.
 */
using System.Text.Json.Nodes;
using Microsoft.Extensions.DependencyInjection;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Persistence.EntityFramework.AdminAuth;
using RENVOLOR.Startup;
using RENVOLOR.Tests.EntityFramework;
using RENVOLOR.Web.AdminPanel.Operations;

namespace RENVOLOR.Tests.AdminPanel;

/// <summary>The operations of the MCP write tools on the configuration's root and on characters, against a running server.</summary>
[Collection(nameof(Server.ServerStartTests))]
public class McpWriteToolsTests
{
    [DatabaseFact]
    public Task AnItemDefinitionIsCreatedUnderTheRootConfiguration() => WithServicesAsync(AdminRoles.Administrator, async (host, services) =>
    {
        await CreateItemDefinitionAsync(host, services);

        Assert.Contains((await host.ConfigurationSource!.GetOwnerAsync()).Items, i => i.Number == 1 && i.Height == 3);
    });

    [DatabaseFact]
    public Task TheGlobalExperienceRateIsSet() => WithServicesAsync(AdminRoles.Administrator, async (host, services) =>
    {
        var rates = services.GetRequiredService<ConfigurationTaskOperations>();
        await ApplyAsync((apply, token) => rates.RatesSetAsync("experience", 3.5f, null, apply, token, default));

        Assert.Equal(3.5f, (await host.ConfigurationSource!.GetOwnerAsync()).ExperienceRate);
    });

    [DatabaseFact]
    public Task TwoItemsAddedToACharacterLandInTwoFreeBagSlots() => WithServicesAsync(AdminRoles.Administrator, async (host, services) =>
    {
        var definition = await CreateItemDefinitionAsync(host, services);
        await CreateCharacterAsync(host);
        var characters = services.GetRequiredService<CharacterWriteOperations>();
        // The same definition is added twice, so the second add must find another free slot. The
        // test expects slots 12 and 13, sorted first because the inventory's item order is not
        // relied on.
        for (var i = 0; i < 2; i++)
        {
            await ApplyAsync((apply, token) => characters.AddItemAsync("Knight", definition, 0, false, apply, token!, default));
        }

        Assert.Equal([12, 13], (await ReadCharacterAsync(host)).Inventory!.Items.Select(i => (int)i.ItemSlot).Order());
    });

    [DatabaseFact]
    public Task AnOperatorUpdatesACharacterOfAnOfflineNormalAccount() => WithServicesAsync(AdminRoles.Operator, async (host, services) =>
    {
        // The character's account has no client logged in, and the patch JSON sets only x.
        await CreateCharacterAsync(host);
        var characters = services.GetRequiredService<CharacterWriteOperations>();
        await ApplyAsync((apply, token) => characters.UpdateAsync("Knight", """{"x":140}""", apply, token!, default));

        Assert.Equal(140, (await ReadCharacterAsync(host)).PositionX);
    });

    /// <summary>
    /// The first call runs with apply false and no token and must return confirmationToken; the
    /// second applies with it. If the preview lacks the token, the access throws before anything is
    /// applied.
    /// </summary>
    private static async Task ApplyAsync(Func<bool, string?, ValueTask<JsonObject>> change)
    {
        var preview = await change(false, null);
        await change(true, preview["confirmationToken"]!.GetValue<string>());
    }

    /// <summary>
    /// Creates an item definition under the root configuration's Items, whose type and property
    /// names come from nameof, and returns the id of item number 1 read back from the owner. Single
    /// throws when the configuration holds no item or several items numbered 1.
    /// </summary>
    private static async Task<Guid> CreateItemDefinitionAsync(ServerHost host, IServiceProvider services)
    {
        var writes = services.GetRequiredService<ConfigurationWriteOperations>();
        var root = (await host.ConfigurationSource!.GetOwnerAsync()).GetId();
        await ApplyAsync((apply, token) => writes.CreateAsync(nameof(GameConfiguration), root, nameof(GameConfiguration.Items), """{"Name":"Test Sword","Number":1,"Height":3}""", apply, token, default));
        return (await host.ConfigurationSource!.GetOwnerAsync()).Items.Single(i => i.Number == 1).GetId();
    }

    /// <summary>
    /// Seeds an account with one character and an empty inventory in one context, so both are saved
    /// together; ReadCharacterAsync finds the character again through this account's login name.
    /// </summary>
    private static async Task CreateCharacterAsync(ServerHost host)
    {
        var configuration = await host.ConfigurationSource!.GetOwnerAsync();
        using var context = host.PersistenceContextProvider!.CreateNewPlayerContext(configuration);
        var account = context.CreateNew<Account>();
        account.LoginName = "normal";
        var character = context.CreateNew<Character>();
        character.Name = "Knight";
        character.Inventory = context.CreateNew<ItemStorage>();
        account.Characters.Add(character);
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Opens a new player context on each call, so the read reflects what the operations saved.
    /// </summary>
    private static async Task<Character> ReadCharacterAsync(ServerHost host)
    {
        using var context = host.PersistenceContextProvider!.CreateNewPlayerContext(await host.ConfigurationSource!.GetOwnerAsync());
        return (await context.GetAccountByLoginNameAsync("normal"))!.Characters.Single();
    }

    /// <summary>
    /// A separate provider, disposed by await using after the test, registers
    /// AddAdminReadOperations; the tests resolve ConfigurationWriteOperations,
    /// ConfigurationTaskOperations and CharacterWriteOperations from it.
    /// </summary>
    private static Task WithServicesAsync(string role, Func<ServerHost, IServiceProvider, Task> test) => AdminPanelHostTests.WithServerAsync(async (_, host) =>
    {
        await using var services = new ServiceCollection()
            .AddLogging()
            .AddSingleton<IServerProvider>(host)
            .AddSingleton<ILoginServer>(host.LoginServer)
            .AddSingleton<IPersistenceContextProvider>(host.PersistenceContextProvider!)
            .AddSingleton<IDataSource<GameConfiguration>>(host.ConfigurationSource!)
            .AddSingleton(host.PlugInManager!)
            .AddSingleton<IAdminOperationContext>(new Caller(role))
            .AddAdminUserRepository()
            .AddAdminReadOperations()
            .BuildServiceProvider();
        // The operations are resolved from this scope, which is disposed before the provider.
        using var scope = services.CreateScope();
        await test(host, scope.ServiceProvider);
    });

    /// <summary>
    /// Gives every call an actor carrying only the role passed in, so each test chooses
    /// Administrator or Operator.
    /// </summary>
    private sealed class Caller(string role) : IAdminOperationContext
    {
        public ValueTask<AdminActor> GetActorAsync(CancellationToken cancellationToken) => ValueTask.FromResult(new AdminActor("1", "host", "panel", [role]));
    }
}
