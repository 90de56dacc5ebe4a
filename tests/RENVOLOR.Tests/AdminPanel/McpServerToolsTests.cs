/*
 * Exercises two MCP write tools end to end over HTTP against a started server. One tool broadcasts
 * a message that a logged-in game client must receive; the other sets the logging level in the
 * server's settings file and reads it back. WithMcpAsync turns on the MCP endpoint and its write
 * mode through environment variables, and stores an API key of the requested role. It hands the
 * test a function that posts a JSON-RPC tools/call with that key and fails on any tool error.
 * ReceiveAsync reads packets until one's description starts with a given prefix.
 */
using System.Net.Http.Headers;
using System.Text;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Persistence.EntityFramework.AdminAuth;
using RENVOLOR.Startup;
using RENVOLOR.Tests.EntityFramework;
using RENVOLOR.Web.AdminPanel.Auth;
using RENVOLOR.Web.AdminPanel.Services;

namespace RENVOLOR.Tests.AdminPanel;

/// <summary>The MCP write tools that act on the running server: the message to the players and the logging level.</summary>
[Collection(nameof(Server.ServerStartTests))]
public class McpServerToolsTests
{
    /// <summary>
    /// Serves as the wait of each single receive and also as the whole budget of one ReceiveAsync
    /// call.
    /// </summary>
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

    [DatabaseFact]
    public Task ServerSendMessageReachesAClientInTheWorld() => WithMcpAsync(AdminRoles.Operator, async (mcp, host) =>
    {
        var gameServer = (RENVOLOR.GameServer.GameServer)host.GameServers.Values.Single();
        // The account has to exist before the ticket is issued for it and the client logs in.
        using (var context = gameServer.Context.PersistenceContextProvider.CreateNewPlayerContext(gameServer.Context.Configuration))
        {
            var account = context.CreateNew<Account>();
            (account.LoginName, account.PasswordHash, account.State) = ("listener", BCrypt.Net.BCrypt.HashPassword("secret"), AccountState.Normal);
            await context.SaveChangesAsync();
        }

        // The client logs in with a ticket issued for the account rather than with its password.
        var (ticket, _) = await WebLoginTicketStore.Shared.IssueAsync("listener", SharedLoginTicketStore.Current);
        await using var client = await GameClient.GameClient.ConnectAsync("127.0.0.1", gameServer.Port);
        await client.LoginWithTicketAsync("listener", ticket);
        await client.SendStepAsync("create:0:Listener");
        await client.SendStepAsync("select:Listener");
        // Waiting until the character has entered makes sure the broadcast goes to a player
        // already in the world.
        await ReceiveAsync(client, "Listener entered");

        await mcp("server_send_message", """{"message":"The server restarts soon","messageType":"Slide"}""");

        // The expected text is the client's description of the message packet, including the type
        // number it prints.
        Assert.Equal("Message (3): The server restarts soon", await ReceiveAsync(client, "Message (3)"));
    });

    [DatabaseFact]
    public async Task TheLogLevelIsSetInTheServersSettingsFileAndReadBack()
    {
        // The test edits the real settings file in the output folder, which a settings test in
        // PanelPageFaultsTests also reads; the finally block writes the saved text back so that
        // test still finds its default level.
        var file = Path.Combine(AppContext.BaseDirectory, "appsettings.json");
        var original = await File.ReadAllTextAsync(file);
        try
        {
            await WithMcpAsync(AdminRoles.Administrator, async (mcp, _) =>
            {
                await mcp("logs_set_level", """{"level":"Debug"}""");

                // The level is checked twice: in the answer of the logs_get_level tool and by
                // loading the file directly.
                Assert.Contains("\"defaultLevel\":\"Debug\"", await mcp("logs_get_level", "{}"), StringComparison.Ordinal);
                Assert.Equal("Debug", (await new LoggingConfigurationService(file).LoadAsync()).DefaultLevel);
            });
        }
        finally
        {
            await File.WriteAllTextAsync(file, original);
        }
    }

    /// <summary>
    /// Packets before the match are dropped. The token caps the whole search at Timeout even while
    /// unrelated packets keep arriving, and a null packet ends the search with an IOException.
    /// </summary>
    private static async Task<string> ReceiveAsync(GameClient.GameClient client, string prefix)
    {
        using var cancellation = new CancellationTokenSource(Timeout);
        while (true)
        {
            var packet = await client.ReceiveAsync(Timeout).WaitAsync(cancellation.Token) ?? throw new IOException("The server closed the connection.");
            if (GameClient.GameClient.Describe(packet) is var description && description.StartsWith(prefix, StringComparison.Ordinal))
            {
                return description;
            }
        }
    }

    /// <summary>Runs the test against a started server whose MCP endpoint lists the write tools, with an API key of the role.</summary>
    private static async Task WithMcpAsync(string role, Func<Func<string, string, Task<string>>, ServerHost, Task> test)
    {
        // Set before WithServerAsync starts the host, so its configuration picks them up; the
        // double underscore is the key separator for configuration read from environment
        // variables.
        Environment.SetEnvironmentVariable("RENVOLOR_MCP_ENABLED", "true");
        Environment.SetEnvironmentVariable("AdminPanel__Mcp__ReadOnly", "false");
        try
        {
            await AdminPanelHostTests.WithServerAsync(async (http, host) =>
            {
                // Only the hash and a visible prefix are stored; the plain key travels in the
                // request header.
                var key = ApiKeyGenerator.GenerateKey();
                var keys = new ApiKeyRepository();
                await keys.EnsureStorageAsync();
                await keys.AddAsync(new ApiKey { Id = Guid.NewGuid(), Name = "test", KeyHash = ApiKeyGenerator.Hash(key), KeyPrefix = ApiKeyGenerator.GetVisiblePrefix(key), Roles = role });
                await test(async (tool, arguments) =>
                {
                    var request = new HttpRequestMessage(HttpMethod.Post, "/mcp")
                    {
                        Content = new StringContent($$$"""{"jsonrpc":"2.0","id":1,"method":"tools/call","params":{"name":"{{{tool}}}","arguments":{{{arguments}}}}}""", Encoding.UTF8, "application/json"),
                    };
                    // Both media types are accepted because the endpoint may answer as plain JSON
                    // or as an event stream.
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("text/event-stream"));
                    request.Headers.Add(ApiKeyAuthenticationDefaults.HeaderName, key);
                    var answer = await (await http.SendAsync(request)).Content.ReadAsStringAsync();
                    // A failing tool still answers with a result flagged isError, so the text is
                    // searched for that flag; the raw answer is returned for the caller to
                    // inspect.
                    Assert.DoesNotContain("\"isError\":true", answer, StringComparison.Ordinal);
                    return answer;
                }, host);
            });
        }
        finally
        {
            // Cleared even when the test fails, so later server starts in the collection run
            // without these settings.
            Environment.SetEnvironmentVariable("RENVOLOR_MCP_ENABLED", null);
            Environment.SetEnvironmentVariable("AdminPanel__Mcp__ReadOnly", null);
        }
    }
}
