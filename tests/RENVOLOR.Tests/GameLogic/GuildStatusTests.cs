/*
 * Checks, against a real PostgreSQL database, that selecting a character who is a guild member
 * fills the player's guild status. InitializeAsync creates and migrates a uniquely named database
 * only when the connection variable is set, and DisposeAsync deletes a database only in that case.
 * The test writes an account, a character and a guild through one context, then logs in through a
 * GameServerContext whose guild server reads that data. The class shares an xUnit collection with
 * ServerStartTests, so the two never run in parallel.
 */
namespace RENVOLOR.Tests.GameLogic;

using Microsoft.Extensions.Logging.Abstractions;
using Npgsql;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameServer;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.EntityFramework;
using RENVOLOR.PlugIns;
using RENVOLOR.Tests.EntityFramework;
using Guild = RENVOLOR.DataModel.Entities.Guild;

/// <summary>
/// A character in a guild gets its guild status from the game server's guild server when it is selected, on a
/// real PostgreSQL (RENVOLOR_TEST_DB).
/// </summary>
[Collection(nameof(Server.ServerStartTests))]
public sealed class GuildStatusTests : IAsyncLifetime
{
    /// <summary>
    /// Stays null when the variable is unset; DisposeAsync checks for that.
    /// </summary>
    private PersistenceContextProvider _provider = null!;

    public async Task InitializeAsync()
    {
        if (Environment.GetEnvironmentVariable(DatabaseFactAttribute.VariableName) is not { } connection)
        {
            return;
        }

        // Each run gets a new database name, with the Guid in its 32 hex digit "N" format, which
        // keeps runs apart.
        var connectionString = new NpgsqlConnectionStringBuilder(connection) { Database = "renvolor_test_" + Guid.NewGuid().ToString("N") }.ConnectionString;
        this._provider = new PersistenceContextProvider(new FixedConnectionString(connectionString));
        await this._provider.ApplyAllPendingUpdatesAsync();
    }

    public async Task DisposeAsync()
    {
        if (this._provider is not null)
        {
            await using var context = new EntityDataContext();
            await context.Database.EnsureDeletedAsync();
        }
    }

    [DatabaseFact]
    public async Task SelectedGuildMemberGetsItsGuildStatus()
    {
        GameConfiguration configuration;
        Guid guildId;
        using (var context = this._provider.CreateNewContext())
        {
            configuration = context.CreateNew<GameConfiguration>();
            var characterClass = context.CreateNew<CharacterClass>();
            configuration.CharacterClasses.Add(characterClass);
            var account = context.CreateNew<Account>();
            account.LoginName = "guildy";
            // The password is stored as a BCrypt hash; the login below passes "secret" in plain
            // text.
            account.PasswordHash = BCrypt.Net.BCrypt.HashPassword("secret");
            var character = context.CreateNew<Character>();
            character.Name = "Guildy";
            character.CharacterClass = characterClass;
            character.Inventory = context.CreateNew<ItemStorage>();
            account.Characters.Add(character);
            var guild = context.CreateNew<Guild>();
            guild.Name = "Dragons";
            guild.Logo = new byte[32];
            guild.Notice = string.Empty;
            var member = context.CreateNew<GuildMember>();
            // The member's Id is set through reflection to the character's Id, which is what ties
            // the guild member to the character.
            member.GetType().GetProperty("Id")!.SetValue(member, character.Id);
            member.Status = GuildPosition.BattleMaster;
            guild.Members.Add(member);
            // Captured before saving, so the persistent id can be compared with the one the guild
            // server maps back.
            guildId = guild.Id;
            await context.SaveChangesAsync();
        }

        // The guild server is given a function that returns an empty list.
        var guildServer = new GuildServer(this._provider, () => []);
        using var gameContext = new GameServerContext(1, new GameServerConfiguration(), configuration, this._provider, new PlugInManager(null, NullLoggerFactory.Instance, null), NullLoggerFactory.Instance, guildServer, new EventPublisher(NullLogger<EventPublisher>.Instance));
        var player = new Player(gameContext);
        player.Account = await player.PersistenceContext.GetAccountByLoginNameAsync("guildy", "secret");
        await player.SetSelectedCharacterAsync(player.Account.Characters.Single());

        var status = Assert.IsType<GuildMemberStatus>(player.GuildStatus);
        Assert.Equal(GuildPosition.BattleMaster, status.Position);
        // status.GuildId is the guild server's own id; GetPersistentGuildIdAsync maps it back to
        // the stored Guid.
        Assert.Equal(guildId, await guildServer.GetPersistentGuildIdAsync(status.GuildId));
        Assert.Equal("Dragons", await guildServer.GetPersistentGuildNameAsync(guildId));
    }

    private sealed class FixedConnectionString(string connectionString) : IDatabaseConnectionStringProvider
    {
        public string GetConnectionString(Type contextType) => connectionString;
    }
}
