/*
 * Three tests cover features beyond the plain game. The first makes a character a game master,
 * registers an assignment in the shared GmPermissionStore.Default with only the announce
 * permission, and checks that /getmoney is refused. It then checks that the command passes once
 * the assignment is changed, and that both attempts are audited. The second builds the website's
 * missions controller directly on the host's services and asks for the board and a claim while the
 * character is online. The third activates the onboarding plug-in with a single step and polls
 * until asking for the missions marks that step done.
 */
namespace RENVOLOR.Tests.Server;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.GmManager;
using RENVOLOR.GameLogic.PlugIns.Onboarding;
using RENVOLOR.Interfaces;
using RENVOLOR.Tests.EntityFramework;
using RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// The game over the wire, as <see cref="GameOverTheWireTests"/> starts it: the GM manager's permissions for a game
/// master's commands, the website's account missions for a character in the world and the onboarding's missions step.
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class GameOverTheWireGmTests(GameOverTheWireTests.Server server) : IClassFixture<GameOverTheWireTests.Server>
{
    private readonly GameOverTheWireTests _wire = new(server);

    [DatabaseFact]
    public async Task AGameMastersCommandIsRefusedWhenTheGmManagerDeniesItAndEachAttemptIsAudited()
    {
        await (await this._wire.EnterWorldAsync("gmlisted", "Listed")).DisposeAsync();
        // The status is changed while the character is offline; the next entry loads it.
        await this._wire.UpdateCharacterAsync("Listed", character => character.CharacterStatus = CharacterStatus.GameMaster);
        var assignment = new GmAssignment { CharacterName = "Listed", AccountLogin = "gmlisted", Permissions = GmPermission.Announce };
        GmPermissionStore.Default.UpsertAssignment(assignment);
        await using var master = await this._wire.EnterWorldAsync("gmlisted", "Listed", create: false);

        await master.SendStepAsync("chat:/getmoney Listed");
        Assert.Equal("Message (1): The GM manager doesn't permit you this command (Inspect Inventory & Info).", await GameOverTheWireTests.ReceiveAsync(master, "Message (1)"));
        // The same object is changed and upserted again; the store is the process-wide default, so
        // these assignments stay for later tests.
        assignment.Permissions = GmPermission.InspectInventory;
        GmPermissionStore.Default.UpsertAssignment(assignment);
        await master.SendStepAsync("chat:/getmoney Listed");
        Assert.StartsWith("Message (1): Listed: ", await GameOverTheWireTests.ReceiveAsync(master, "Message (1)"));

        // The expected order, refused then allowed, after Reverse means the two latest entries
        // come back newest first.
        var audits = GmPermissionStore.Default.ListAuditEntries().Where(a => a.GmCharacter == "Listed").Take(2).Reverse();
        Assert.Equal([(false, "/getmoney"), (true, "/getmoney")], audits.Select(a => (a.Allowed, a.Command)));
    }

    [DatabaseFact]
    public async Task TheWebsitesMissionsStateAndClaimAnswerForACharacterInTheWorld()
    {
        await using var client = await this._wire.EnterWorldAsync("webmission", "WebMission");
        var host = server.Host!;
        // Built outside the ASP.NET pipeline, so it is given an empty DefaultHttpContext to read
        // from.
        var controller = new WebsiteAccountMissionsController(host.PersistenceContextProvider!, host.ConfigurationSource!, host, host.LoginServer, NullLogger<WebsiteAccountMissionsController>.Instance)
        {
            ControllerContext = new ControllerContext { HttpContext = new DefaultHttpContext() },
        };

        // The casts assume an Ok result; any other result fails the test with an
        // InvalidCastException.
        var state = (WebsiteMissionsReply)((OkObjectResult)await controller.StateAsync(new("webmission", "secret", "WebMission"))).Value!;
        var claim = (WebsiteMissionsReply)((OkObjectResult)await controller.ClaimAsync(new("webmission", "secret", "WebMission", "streak"))).Value!;

        Assert.Equal(("ok", true), (state.Status, state.CharacterOnline));
        Assert.Contains("\"missions\":[", state.BoardJson);
        Assert.Equal(("ok", true), (claim.Status, claim.CharacterOnline));
        Assert.Contains("\"streak\"", claim.BoardJson);
    }

    [DatabaseFact]
    public async Task AskingForTheMissionsCompletesTheOnboardingStep()
    {
        var context = this._wire.GameServer.Context;
        context.PlugInManager.ActivatePlugIn(typeof(OnboardingPlugIn).GUID);
        var onboarding = OnboardingPlugIn.Get(context);
        // Only the open-missions step is kept, so finishing that one step makes the character's
        // status Done.
        onboarding.Configuration = new OnboardingConfiguration { FileName = string.Empty, Steps = [.. OnboardingConfiguration.CreateDefaultSteps().Where(s => s.Id == "open-missions")] };
        await using var client = await this._wire.EnterWorldAsync("guided", "Guided");
        var characterId = (await context.GetPlayersAsync()).Single(p => p.Name == "Guided").SelectedCharacter!.Id.ToString();

        await client.SendStepAsync("missions");
        await GameOverTheWireTests.ReceiveAsync(client, "State 09");

        // The step is marked asynchronously, so the loop polls up to 100 times at 50 ms, about
        // five seconds, before asserting anyway.
        for (var wait = 0; wait < 100 && onboarding.GetEngine().StatusOf(characterId) != OnboardingStatus.Done; wait++)
        {
            await Task.Delay(50);
        }

        // The first item of the tuple must list exactly the one step.
        Assert.Equal(["open-missions"], onboarding.GetEngine().StepsOf(characterId).Item1);
    }
}
