/*
 * Starts the main server host, stores an account with a hashed password and a WCoinC balance of 7,
 * registers an operator API key, and posts the credentials to the website login-ticket route to
 * get a ticket. It then empties the in-memory ticket dictionary of WebLoginTicketStore.Shared by
 * reflection. It starts a second host as the SeasonNine instance on the main host's database name,
 * and logs in over TCP with that ticket. The assertions check that the character list is empty and
 * that the account read through the second host keeps its balance of 7. The finally block resets
 * SharedLoginTicketStore.Current and SharedAccountStore.Current so that later tests in the
 * collection start without them.
 */
namespace RENVOLOR.Tests.Server;

using System.Collections;
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Persistence.EntityFramework.AdminAuth;
using RENVOLOR.Startup;
using RENVOLOR.Tests.AdminPanel;
using RENVOLOR.Tests.EntityFramework;
using RENVOLOR.Web.AdminPanel.Auth;

/// <summary>
/// The Season Nine server, started beside the main one on the shared database as the launcher starts it: a player
/// of the main server enters it with a ticket of the main server's route.
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class SeasonNineEntryTests
{
    [DatabaseFact]
    public async Task ATicketOfTheMainServersRouteLetsThePlayerIntoTheSeasonNineServer()
    {
        // The shared stores are static, so they are cleared in finally even when an assertion or a
        // server start fails.
        try
        {
            await AdminPanelHostTests.WithServerAsync(async (http, main) =>
            {
                // Each host gets this call with its own options and settings before any account or
                // ticket work is done on it.
                ServerHost.UseSharedStores(main.Options, main.Settings);
                using (var context = main.PersistenceContextProvider!.CreateNewPlayerContext(main.Configuration!))
                {
                    var account = context.CreateNew<Account>();
                    (account.LoginName, account.PasswordHash, account.State, account.WCoinC) = ("traveller", BCrypt.Net.BCrypt.HashPassword("secret"), AccountState.Normal, 7);
                    await context.SaveChangesAsync();
                }

                // Only the raw key goes into the request header; the repository keeps its hash and
                // visible prefix.
                var key = ApiKeyGenerator.GenerateKey();
                var keys = new ApiKeyRepository();
                // Storage is ensured before AddAsync so that the key row has somewhere to go.
                await keys.EnsureStorageAsync();
                await keys.AddAsync(new ApiKey { Id = Guid.NewGuid(), Name = "website", KeyHash = ApiKeyGenerator.Hash(key), KeyPrefix = ApiKeyGenerator.GetVisiblePrefix(key), Roles = AdminRoles.Operator });
                using var request = new HttpRequestMessage(HttpMethod.Post, "/api/website/login-ticket") { Content = JsonContent.Create(new { loginName = "traveller", password = "secret" }) };
                request.Headers.Add(ApiKeyAuthenticationDefaults.HeaderName, key);
                using var response = await http.SendAsync(request);
                // The null-forgiving operator assumes the route answered with a ticket property;
                // any other reply fails the test here.
                var ticket = JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement.GetProperty("ticket").GetString()!;
                // The Season Nine server is another process: the main server's in-memory tickets are not its own.
                ((IDictionary)typeof(WebLoginTicketStore).GetField("_tickets", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(WebLoginTicketStore.Shared)!).Clear();

                // Passing the main host's database name puts both hosts on the same database, so
                // the account created above is visible to the second host.
                await AdminPanelHostTests.WithServerAsync(async (_, seasonNine) =>
                {
                    ServerHost.UseSharedStores(seasonNine.Options, seasonNine.Settings);
                    // Single throws unless the Season Nine host runs exactly one game server.
                    var gameServer = (RENVOLOR.GameServer.GameServer)seasonNine.GameServers.Values.Single();
                    await using var client = await GameClient.GameClient.ConnectAsync("127.0.0.1", gameServer.Port);
                    await client.LoginWithTicketAsync("traveller", ticket);
                    await client.SendStepAsync("characters");

                    Assert.Equal("Characters: []", await GameOverTheWireTests.ReceiveAsync(client, "Characters"));
                    using var context = seasonNine.PersistenceContextProvider!.CreateNewPlayerContext(seasonNine.Configuration!);
                    // The 7 is the balance stored through the main host's context before the
                    // second host started.
                    Assert.Equal(7, (await context.GetAccountByLoginNameAsync("traveller")).WCoinC);
                }, main.Settings.DatabaseName, RenvolorSeasonInstance.SeasonNine);
            });
        }
        finally
        {
            (SharedLoginTicketStore.Current, SharedAccountStore.Current) = (null, null);
        }
    }
}
