namespace RENVOLOR.Tests.Server;

using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns.GameplayRules;
using RENVOLOR.Interfaces;
using RENVOLOR.Tests.EntityFramework;
using static RENVOLOR.Tests.Server.GameOverTheWireTests;

/// <summary>
/// Guilds over the wire, as <see cref="GameOverTheWireTests"/> starts the server (issue 54): a guild created by a player
/// of the guild limits' level, a player joined by the master's answer.
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class GameOverTheWireGuildTests(GameOverTheWireTests.Server server) : IClassFixture<GameOverTheWireTests.Server>
{
    private readonly GameOverTheWireTests _wire = new(server);

    [DatabaseFact]
    public async Task APlayerOfTheLevelCreatesAGuildWhichTheGuildServerKeeps()
    {
        this.ConfigureGuildLimits(new GuildLimitsConfiguration());
        await using var client = await this._wire.EnterWorldAsync("founder", "Founder");
        var player = await this.PlayerAsync("Founder");

        await client.SendStepAsync("guildcreate:Dragons");
        Assert.StartsWith("Message (1): A guild can be created from level 150.", await ReceiveAsync(client, "Message (1)"));
        player.Attributes![Stats.Level] = 150;
        await client.SendStepAsync("guildcreate:Dragons");

        Assert.Equal("Message (1): Guild Dragons created.", await ReceiveAsync(client, "Message (1)"));
        var guildServer = ((IGameServerContext)this._wire.GameServer.Context).GuildServer;
        Assert.Equal(GuildPosition.GuildMaster, player.GuildStatus?.Position);
        Assert.Equal("Dragons", await guildServer.GetPersistentGuildNameAsync((await guildServer.GetPersistentGuildIdAsync(player.GuildStatus!.GuildId))!.Value));
    }

    [DatabaseFact]
    public async Task AGuildMasterAcceptsAPlayerIntoTheGuildUntilItIsFull()
    {
        this.ConfigureGuildLimits(new GuildLimitsConfiguration { MinimumCreateLevel = 0, MaximumMembers = 2 });
        await using var master = await this._wire.EnterWorldAsync("master", "Master");
        await master.SendStepAsync("guildcreate:Wolves");
        await ReceiveAsync(master, "Message (1): Guild Wolves created.");
        await using var joiner = await this._wire.EnterWorldAsync("joiner", "Joiner");

        await joiner.SendStepAsync("guildjoin:Master");
        await ReceiveAsync(master, "Message (1): Joiner asks to join your guild.");
        await master.SendStepAsync("guildanswer:Joiner:1");

        Assert.Equal("Message (4): guild join: Accepted", await ReceiveAsync(joiner, "Message (4): guild join"));
        Assert.Equal((await this.PlayerAsync("Master")).GuildStatus!.GuildId, (await this.PlayerAsync("Joiner")).GuildStatus?.GuildId);
        await using var late = await this._wire.EnterWorldAsync("late", "Late");
        await late.SendStepAsync("guildjoin:Master");
        Assert.Equal("Message (4): guild join: GuildFull", await ReceiveAsync(late, "Message (4): guild join"));
    }

    private void ConfigureGuildLimits(GuildLimitsConfiguration configuration)
        => this._wire.GameServer.Context.PlugInManager.GetActivePlugInsOf<GuildLimitsPlugIn>().Single().Configuration = configuration;

    private async Task<Player> PlayerAsync(string name)
        => (await this._wire.GameServer.Context.GetPlayersAsync()).Single(p => p.Name == name);
}
