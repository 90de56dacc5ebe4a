/*
 * Four tests drive the guild commands through clients: creating a guild, joining one, making an
 * alliance, and a kill in a guild war. Each test first replaces the configuration of the active
 * GuildLimitsPlugIn, because that plug-in instance is shared by all tests on the server.
 * CreateGuildAsync enters the world, sends the create command and waits for its confirmation, so a
 * guild exists before any later step. The war test stores a strong skill and places both
 * characters side by side outside the safe zone, so that one cast ends the fight.
 */
namespace RENVOLOR.Tests.Server;

using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.GameLogic.PlugIns.GameplayRules;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using RENVOLOR.Tests.EntityFramework;
using static RENVOLOR.Tests.Server.GameOverTheWireTests;

/// <summary>
/// Guilds over the wire, as <see cref="GameOverTheWireTests"/> starts the server: a guild created by a player
/// of the guild limits' level, a player joined by the master's answer, an alliance of
/// two guild masters, a kill counted in a guild war started by a guild master's command.
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class GameOverTheWireGuildTests(GameOverTheWireTests.Server server) : IClassFixture<GameOverTheWireTests.Server>
{
    private readonly GameOverTheWireTests _wire = new(server);

    [DatabaseFact]
    public async Task APlayerOfTheLevelCreatesAGuildWhichTheGuildServerKeeps()
    {
        // The new database holds the plug-in's default settings, which the start stored (other tests change the plug-in's).
        this.ConfigureGuildLimits(this._wire.GameServer.Context.Configuration.PlugInConfigurations.Single(c => c.TypeId == typeof(GuildLimitsPlugIn).GUID).GetConfiguration<GuildLimitsConfiguration>()!);
        await using var client = await this._wire.EnterWorldAsync("founder", "Founder");
        var player = await this._wire.PlayerAsync("Founder");

        await client.SendStepAsync("guildcreate:Dragons");
        // The character starts below 150, so the first attempt is refused.
        Assert.StartsWith("Message (1): A guild can be created from level 150.", await ReceiveAsync(client, "Message (1)"));
        // Raising the level attribute on the live player lets the second attempt pass without
        // logging in again.
        player.Attributes![Stats.Level] = 150;
        await client.SendStepAsync("guildcreate:Dragons");

        Assert.Equal("Message (1): Guild Dragons created.", await ReceiveAsync(client, "Message (1)"));
        var guildServer = ((IGameServerContext)this._wire.GameServer.Context).GuildServer;
        Assert.Equal(GuildPosition.GuildMaster, player.GuildStatus?.Position);
        // The status holds a guild id that is turned into the persistent id, whose stored name
        // must be the one asked for.
        Assert.Equal("Dragons", await guildServer.GetPersistentGuildNameAsync((await guildServer.GetPersistentGuildIdAsync(player.GuildStatus!.GuildId))!.Value));
    }

    [DatabaseFact]
    public async Task AGuildMasterAcceptsAPlayerIntoTheGuildUntilItIsFull()
    {
        // A maximum of 2 is reached by the master and the first joiner, so the late player is
        // turned away with GuildFull.
        this.ConfigureGuildLimits(new GuildLimitsConfiguration { MinimumCreateLevel = 0, MaximumMembers = 2 });
        await using var master = await this.CreateGuildAsync("master", "Master", "Wolves");
        await using var joiner = await this._wire.EnterWorldAsync("joiner", "Joiner");

        await joiner.SendStepAsync("guildjoin:Master");
        // The two clients use separate connections, so the master answers only after the request
        // has reached it.
        await ReceiveAsync(master, "Message (1): Joiner asks to join your guild.");
        await master.SendStepAsync("guildanswer:Joiner:1");

        Assert.Equal("Message (4): guild join: Accepted", await ReceiveAsync(joiner, "Message (4): guild join"));
        Assert.Equal((await this._wire.PlayerAsync("Master")).GuildStatus!.GuildId, (await this._wire.PlayerAsync("Joiner")).GuildStatus?.GuildId);
        await using var late = await this._wire.EnterWorldAsync("late", "Late");
        await late.SendStepAsync("guildjoin:Master");
        Assert.Equal("Message (4): guild join: GuildFull", await ReceiveAsync(late, "Message (4): guild join"));
    }

    [DatabaseFact]
    public async Task AnAllianceIsRefusedUnderTheMinimumMembersAndMadeByTheOtherMastersAnswer()
    {
        this.ConfigureGuildLimits(new GuildLimitsConfiguration { MinimumCreateLevel = 0 });
        await using var lion = await this.CreateGuildAsync("lion", "Lion", "Lions");
        await using var bear = await this.CreateGuildAsync("bear", "Bear", "Bears");

        await lion.SendStepAsync("alliance:Bear");
        // The default limits require 10 members, and these guilds have one each.
        Assert.StartsWith("Message (1): Each guild of an alliance needs at least 10 members.", await ReceiveAsync(lion, "Message (1)"));
        // The whole configuration object is replaced, so MinimumCreateLevel = 0 has to be given
        // again.
        this.ConfigureGuildLimits(new GuildLimitsConfiguration { MinimumCreateLevel = 0, MinimumAllianceGuildMembers = 1 });
        await lion.SendStepAsync("alliance:Bear");
        await ReceiveAsync(bear, "Message (1): Lion asks for an alliance.");
        await bear.SendStepAsync("allianceanswer:Lion:1");

        Assert.Equal("Message (1): The alliance of Lion and Bear is made.", await ReceiveAsync(lion, "Message (1)"));
        using var context = this._wire.GameServer.Context.PersistenceContextProvider.CreateNewGuildContext();
        var lions = await context.GetPersistentGuildIdByNameAsync("Lions");
        // The persistent data must show Bears as the only alliance partner of Lions.
        Assert.Equal(["Bears"], (await context.GetAlliancesAsync(lions!.Value)).Select(g => g.Name));
    }

    [DatabaseFact]
    public async Task AKillInAGuildWarCountsForTheKillersGuildAndTheWarEndsWithItsResult()
    {
        var context = this._wire.GameServer.Context;
        this.ConfigureGuildLimits(new GuildLimitsConfiguration { MinimumCreateLevel = 0 });
        // A three-second war ends while the test is still waiting for the end message.
        context.PlugInManager.GetActivePlugInsOf<GuildWarChatCommandPlugIn>().Single().Configuration = new GuildWarConfiguration { Duration = TimeSpan.FromSeconds(3) };
        var noria = context.Configuration.Maps.Single(m => m.Number == 3);
        Skill skill;
        using (var configuration = context.PersistenceContextProvider.CreateNewContext())
        {
            skill = configuration.CreateNew<Skill>();
            (skill.Number, skill.Range, skill.AttackDamage) = (1, 10, 1000);
        }

        // Both stand outside the safe zone, where players may be hit.
        foreach (var (login, name, x) in new[] { ("red", "Red", 100), ("blue", "Blue", 101) })
        {
            await (await this._wire.EnterWorldAsync(login, name)).DisposeAsync();
            // Placed at 100,100 and 101,100, next to each other and well inside the skill's range.
            await this._wire.UpdateCharacterAsync(name, character => (character.CurrentMap, character.PositionX, character.PositionY) = (noria, (byte)x, (byte)100));
        }

        // The characters were created in the loop above, so both log in with create: false.
        await using var red = await this.CreateGuildAsync("red", "Red", "Reds", create: false);
        await using var blue = await this.CreateGuildAsync("blue", "Blue", "Blues", create: false);
        await (await this._wire.PlayerAsync("Red")).SkillList!.AddLearnedSkillAsync(skill);

        await red.SendStepAsync("chat:/guildwar Blues");
        await ReceiveAsync(blue, "Message (1): The guild war Reds against Blues has started");
        await red.SendStepAsync("skill:1:0:Blue");

        Assert.StartsWith("Message (4): skill 1 at Blue: health 0,", await ReceiveAsync(red, "Message (4): skill 1"));
        Assert.Equal("Message (1): The guild war has ended: Reds 2 : 0 Blues, Reds wins.", await ReceiveAsync(blue, "Message (1): The guild war has ended"));
        // The war context is cleared from the player once the war has ended.
        Assert.Null((await this._wire.PlayerAsync("Red")).GuildWarContext);
    }

    /// <summary>
    /// Enters the world and waits until the guild is confirmed, so a caller never sends guild
    /// commands before the guild exists.
    /// </summary>
    private async Task<GameClient.GameClient> CreateGuildAsync(string login, string name, string guild, bool create = true)
    {
        var client = await this._wire.EnterWorldAsync(login, name, create);
        await client.SendStepAsync("guildcreate:" + guild);
        await ReceiveAsync(client, $"Message (1): Guild {guild} created.");
        return client;
    }

    /// <summary>
    /// Replaces the whole configuration of the single active instance, which all tests on the
    /// server share.
    /// </summary>
    private void ConfigureGuildLimits(GuildLimitsConfiguration configuration)
        => this._wire.GameServer.Context.PlugInManager.GetActivePlugInsOf<GuildLimitsPlugIn>().Single().Configuration = configuration;
}
