/*
 * One test switches on four plug-ins, points each one's state file at the same temporary file, and
 * makes the season-nine plug-in behave as on a season-nine realm. It then sends one command per
 * feature and checks that the matching state message carries the expected refusal or answer. The
 * finally block switches the plug-ins off again and deletes the file, since the server is shared
 * with the other tests of the collection. AnswerAsync skips earlier states that have the same
 * prefix until the expected text shows up.
 */
namespace RENVOLOR.Tests.Server;

using System.Reflection;
using RENVOLOR.GameLogic.PlugIns.CombiningLeftovers;
using RENVOLOR.GameLogic.PlugIns.JewelBank;
using RENVOLOR.GameLogic.PlugIns.MountChain;
using RENVOLOR.GameLogic.PlugIns.SeasonNineSystems;
using RENVOLOR.Tests.EntityFramework;

/// <summary>
/// The jewel bank, leftovers, mount chain, muun, pentagram and ranking commands over the wire, with the stand-in game
/// client against the server as it starts.
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class GameOverTheWireFeatureTests(GameOverTheWireTests.Server server) : IClassFixture<GameOverTheWireTests.Server>
{
    private readonly GameOverTheWireTests _wire = new(server);

    /// <summary>
    /// The host runs a single game server; the cast to the concrete type gives access to its
    /// Context.
    /// </summary>
    private RENVOLOR.GameServer.GameServer GameServer => (RENVOLOR.GameServer.GameServer)server.Host!.GameServers.Values.Single();

    [DatabaseFact]
    public async Task EachCommandReachesItsPlugInAndGetsItsAnswer()
    {
        var context = this.GameServer.Context;
        // A fresh name under the temp folder keeps runs apart; the file is deleted in the finally
        // block.
        var stateFile = Path.Combine(Path.GetTempPath(), $"renvolor-wire-{Guid.NewGuid():N}.json");
        // Each plug-in is fetched only after it is activated, and the ! assumes Get then returns
        // it.
        context.PlugInManager.ActivatePlugIn(typeof(JewelBankPlugIn).GUID);
        JewelBankPlugIn.Get(context)!.Configuration = new JewelBankConfiguration { FileName = stateFile, SafeZoneOnly = false };
        context.PlugInManager.ActivatePlugIn(typeof(CombiningLeftoversPlugIn).GUID);
        CombiningLeftoversPlugIn.Get(context)!.Configuration = new CombiningLeftoversConfiguration { FileName = stateFile };
        context.PlugInManager.ActivatePlugIn(typeof(MountChainPlugIn).GUID);
        MountChainPlugIn.Get(context)!.Configuration = new MountChainConfiguration { FileName = stateFile };
        context.PlugInManager.ActivatePlugIn(typeof(SeasonNineSystemsPlugIn).GUID);
        var seasonNine = SeasonNineSystemsPlugIn.Get(context)!;
        seasonNine.Configuration = new SeasonNineSystemsConfiguration { Enabled = true, PentagramMixNpcNumber = 0 };
        // The non-public property is set through reflection to a delegate that always answers
        // true; if the name does not match, GetProperty returns null and the ! throws.
        typeof(SeasonNineSystemsPlugIn).GetProperty("IsSeasonNineRealm", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(seasonNine, (Func<bool>)(() => true));
        try
        {
            await (await this._wire.EnterWorldAsync("featurer", "Featurer")).DisposeAsync();
            // Three points, so adding 2 STR leaves the 1 that the ranking answer reports.
            await this._wire.UpdateCharacterAsync("Featurer", character => character.LevelUpPoints = 3);
            await using var client = await this._wire.EnterWorldAsync("featurer", "Featurer", create: false);

            await client.SendStepAsync("jewelbank:2:0:1:bless");
            await AnswerAsync(client, "State 3B", "\"result\":\"InsufficientBalance\"");
            await client.SendStepAsync("leftovers:2:ex-rena");
            await AnswerAsync(client, "State 41", "Missing required unlocked items in your bag.");
            await client.SendStepAsync("mountchain:2:uniria");
            await AnswerAsync(client, "State 43", "\"error\"");
            await client.SendStepAsync("muun:1:12");
            await AnswerAsync(client, "State 2C", "InvalidMuun");
            await client.SendStepAsync("pentagram:1:12");
            await AnswerAsync(client, "State 5C", "\"success\":\"InvalidItem\"");
            await client.SendStepAsync("ranking:1:{\"str\":2}");
            Assert.Equal("Message (1): Added stats: +2 STR. Remaining points: 1.", await GameOverTheWireTests.ReceiveAsync(client, "Message (1): Added"));
            Assert.StartsWith("State 47: {", await GameOverTheWireTests.ReceiveAsync(client, "State 47"));
        }
        finally
        {
            // Runs even after a failed assertion, so later tests see these plug-ins inactive.
            foreach (var plugIn in new[] { typeof(JewelBankPlugIn), typeof(CombiningLeftoversPlugIn), typeof(MountChainPlugIn), typeof(SeasonNineSystemsPlugIn) })
            {
                context.PlugInManager.DeactivatePlugIn(plugIn.GUID);
            }

            File.Delete(stateFile);
        }
    }

    /// <summary>Receives the feature's state that holds the answer; the jewel bank and pentagram states sent on entering the world come first.</summary>
    private static async Task AnswerAsync(GameClient.GameClient client, string prefix, string answer)
    {
        // Each call consumes one message with the prefix; the empty body only repeats until one of
        // them contains the answer.
        while (!(await GameOverTheWireTests.ReceiveAsync(client, prefix)).Contains(answer, StringComparison.Ordinal))
        {
        }
    }
}
