/*
 * Checks party size limits, party passwords and duel scoring. The party tests go through the party
 * manager and through the party-options engine and plug-in. The duel test builds a started duel
 * room directly, kills one duelist repeatedly and catches the result through the room's Finished
 * callback.
 */
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns.PartyOptions;

namespace RENVOLOR.Tests.GameLogic;

public class PartyAndDuelTests
{
    [Fact]
    public async Task PartyRefusesAMemberPastItsMaximum()
    {
        var context = new GameLogicTestContext();
        context.GameContext.Configuration.MaximumPartySize = 2;
        var (first, _) = await context.CreatePlayerAsync("First");
        var (second, _) = await context.CreatePlayerAsync("Second");
        var (third, _) = await context.CreatePlayerAsync("Third");
        var party = context.GameContext.PartyManager.CreateParty();

        Assert.True(await party.AddAsync(first));
        Assert.True(await party.AddAsync(second));
        // With MaximumPartySize 2, the third add is refused and leaves both the party and the
        // third player untouched.
        Assert.False(await party.AddAsync(third));
        Assert.Null(third.Party);
        Assert.Equal([first, second], party.PartyList);
    }

    [Fact]
    public void APasswordLongerThanTheLimitStillJoinsThePartyItWasSetFor()
    {
        var engine = new PartyOptionsEngine(new PartyOptionsConfiguration { MaxPasswordLength = 8 }, PartyOptionsStore.Open(string.Empty), true);
        // The advertised password has ten characters, two more than MaxPasswordLength; both
        // lookups by that password are still expected to succeed.
        engine.SetAdvertisement(new PartyAdvertisement { LeaderName = "Leader", Password = "abcdefghij", MaxSize = 5 });

        Assert.Equal(PartyJoinCheckResult.Ok, engine.FindByPassword("abcdefghij", 10, false, out _));
        Assert.Equal(PartyJoinCheckResult.Ok, engine.PlanSpotJoin("Leader", "abcdefghij", 10, false, out _));
    }

    [Fact]
    public async Task ALeaderWithoutAPartyTypingHisPasswordAgainKeepsHisAdvertisement()
    {
        var context = new GameLogicTestContext();
        context.GameContext.Configuration.MaximumPartySize = 5;
        var (leader, _) = await context.CreatePlayerAsync("Leader");
        leader.Attributes![RENVOLOR.GameLogic.Attributes.Stats.Level] = 10;
        var plugIn = new PartyOptionsPlugIn { Configuration = new PartyOptionsConfiguration { FileName = string.Empty } };

        // Sending the same password twice from a leader who has no party must not drop the
        // advertisement set by the first call.
        await plugIn.HandlePartyPassCommandAsync(leader, "secret");
        await plugIn.HandlePartyPassCommandAsync(leader, "secret");

        Assert.Equal("secret", plugIn.GetEngine().GetAdvertisement("Leader")?.Password);
    }

    [Fact]
    public async Task ADuelistKilledByTheOtherCountsForTheKillerUntilTheMaximumScoreEndsTheDuel()
    {
        var context = new GameLogicTestContext();
        var (requester, _) = await context.CreatePlayerAsync("Requester");
        var (requested, _) = await context.CreatePlayerAsync("Requested");
        // The room is created already in DuelStarted and both players point at it, skipping the
        // request and accept steps.
        var room = new DuelRoom(new RENVOLOR.Persistence.BasicModel.DuelArea(), requester, requested, 2, 0) { State = DuelState.DuelStarted };
        (requester.DuelRoom, requested.DuelRoom) = (room, room);
        (Player Winner, Player Loser)? result = null;
        room.Finished = (winner, loser) => { result = (winner, loser); return ValueTask.CompletedTask; };

        // Killed by nobody (itself), the duelist counts for no one.
        await KillRequesterAsync(null);
        await KillRequesterAsync(requested);
        Assert.Equal((0, 1, false), (room.ScoreRequester, room.ScoreRequested, result.HasValue));
        // The second kill by requested ends the duel: Finished gets requested as winner, the room
        // is Completed and requested's DuelRoom is cleared.
        await KillRequesterAsync(requested);

        Assert.Equal((requested, requester), result);
        Assert.Equal((DuelState.Completed, null), (room.State, requested.DuelRoom));

        async Task KillRequesterAsync(Player? killer)
        {
            // Health is set back to 10 before each kill, so every kill hits a living duelist.
            requester.Attributes![RENVOLOR.GameLogic.Attributes.Stats.CurrentHealth] = 10;
            await requester.KillInstantlyAsync(killer);
        }
    }
}
