/*
 * Covers two small rules of player groups. A party refuses a member once it holds its configured
 * maximum, and it keeps its members in the order they were added. A duel room ends, and reports
 * winner and loser, once one side has scored often enough.
 */
using RENVOLOR.GameLogic;

namespace RENVOLOR.Tests.GameLogic;

public class PartyAndDuelTests
{
    [Fact]
    public async Task PartyRefusesAMemberPastItsMaximum()
    {
        var context = new GameLogicTestContext();
        // With a maximum of 2, the third add is the one that must fail.
        context.GameContext.Configuration.MaximumPartySize = 2;
        var (first, _) = await context.CreatePlayerAsync("First");
        var (second, _) = await context.CreatePlayerAsync("Second");
        var (third, _) = await context.CreatePlayerAsync("Third");
        var party = context.GameContext.PartyManager.CreateParty();

        Assert.True(await party.AddAsync(first));
        Assert.True(await party.AddAsync(second));
        Assert.False(await party.AddAsync(third));
        // A refused player must not be left pointing at the party.
        Assert.Null(third.Party);
        Assert.Equal([first, second], party.PartyList);
    }

    [Fact]
    public async Task DuelEndsWhenADuelistReachesTheMaximumScore()
    {
        var context = new GameLogicTestContext();
        var (requester, _) = await context.CreatePlayerAsync("Requester");
        var (requested, _) = await context.CreatePlayerAsync("Requested");
        // The state is set straight to started, skipping the request steps; the test expects two
        // scores to end the duel, so 2 is taken as the maximum score.
        var room = new DuelRoom(new RENVOLOR.Persistence.BasicModel.DuelArea(), requester, requested, 2, 0) { State = DuelState.DuelStarted };
        (Player Winner, Player Loser)? result = null;
        // Captures the arguments of the finish callback so the test can see whether and how the
        // duel ended.
        room.Finished = (winner, loser) => { result = (winner, loser); return ValueTask.CompletedTask; };

        await room.ScoreAsync(requested);
        // One score of two leaves the duel running.
        Assert.Null(result);
        await room.ScoreAsync(requested);

        Assert.Equal((requested, requester), result);
        Assert.Equal(DuelState.Completed, room.State);
    }
}
