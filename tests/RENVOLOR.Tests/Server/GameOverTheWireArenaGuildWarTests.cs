/*
 * Uses the shared server fixture, ReceiveAsync from GameOverTheWireTests and the guild helper of
 * the castle siege tests. It puts one character in a guild, forces the guild war open, and checks
 * the reply each client gets to the same sign-up step.
 */
namespace RENVOLOR.Tests.Server;

using RENVOLOR.GameLogic.PlugIns.Arena;
using RENVOLOR.Tests.EntityFramework;
using static RENVOLOR.Tests.Server.GameOverTheWireTests;

/// <summary>The Arena guild war's sign-up over the wire (F5 52, action 1, index 3), of a guild member and of a player without guild.</summary>
[Collection(nameof(ServerStartTests))]
public sealed class GameOverTheWireArenaGuildWarTests(GameOverTheWireTests.Server server) : IClassFixture<GameOverTheWireTests.Server>
{
    private readonly GameOverTheWireTests _wire = new(server);

    [DatabaseFact]
    public async Task AGuildMemberSignsUpForTheGuildWarAndAPlayerWithoutGuildIsTurnedAway()
    {
        // The character is created and logged out first, so AddGuildAsync can put it in a guild
        // before it logs back in with create: false.
        await (await this._wire.EnterWorldAsync("warrior", "Warrior")).DisposeAsync();
        await GameOverTheWireCastleSiegeTests.AddGuildAsync(this._wire, "Warrior");
        await using var warrior = await this._wire.EnterWorldAsync("warrior", "Warrior", create: false);
        await using var loner = await this._wire.EnterWorldAsync("loner", "Loner");
        // ForceStart is given a two-minute span starting now, so sign-up is open without waiting
        // for a schedule.
        ArenaPlugIn.Get(this._wire.GameServer.Context)!.GuildWar.ForceStart(TimeSpan.FromMinutes(2), DateTime.UtcNow);

        // Both clients send the same step; only guild membership differs between them.
        await loner.SendStepAsync("arena:1:3");
        Assert.Contains("\"message\":\"Only members of a guild (on Season 6.3) can fight in the guild war.\"", await ReceiveAsync(loner, "State 53"));
        await warrior.SendStepAsync("arena:1:3");
        Assert.Contains("\"message\":\"You fight for Warriors in the guild war (1 signed up;", await ReceiveAsync(warrior, "State 53"));
    }
}
