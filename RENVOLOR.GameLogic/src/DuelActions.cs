namespace RENVOLOR.GameLogic;

/// <summary>
/// The actions of a duel between two players.
/// </summary>
public class DuelActions
{
    /// <summary>
    /// Handles the response of a requested player to the duel request: on acceptance both duelists pay the entrance
    /// fee, the duel starts and they are warped to their gates of the duel area; otherwise the room is given up.
    /// </summary>
    /// <param name="responder">The requested player, who responds.</param>
    /// <param name="requester">The player who requested the duel.</param>
    /// <param name="accepted">If set to <c>true</c>, the request was accepted.</param>
    /// <returns>The task.</returns>
    public async ValueTask HandleDuelResponseAsync(Player responder, Player requester, bool accepted)
    {
        if (responder.DuelRoom is not { State: DuelState.DuelRequested } room || requester.DuelRoom != room
            || room.Requested != responder || room.Requester != requester)
        {
            return;
        }

        var fee = responder.GameContext.Configuration.DuelConfiguration?.EntranceFee ?? 0;
        if (!accepted || requester.Money < fee || responder.Money < fee)
        {
            room.State = DuelState.Completed;
            requester.DuelRoom = null;
            responder.DuelRoom = null;
            return;
        }

        requester.TryRemoveMoney(fee);
        responder.TryRemoveMoney(fee);
        room.State = DuelState.DuelStarted;
        foreach (var duelist in new[] { requester, responder })
        {
            if (room.GetSpawnGate(duelist) is { } gate)
            {
                await duelist.WarpToAsync(gate).ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Stops the duel on the request of one of its duelists: it ends as when a duelist leaves
    /// (<see cref="DuelRoom.Leave"/>), and the duelists of a started duel go out through the exit.
    /// </summary>
    /// <param name="duelist">The duelist who stops the duel.</param>
    /// <returns>The duelists who went out through the exit.</returns>
    public async ValueTask<IReadOnlyList<Player>> StopDuelAsync(Player duelist)
    {
        if (duelist.DuelRoom is not { } room || !room.IsDuelist(duelist))
        {
            return [];
        }

        var started = room.State == DuelState.DuelStarted;
        room.Leave(duelist);
        if (!started || room.Exit is not { } exit)
        {
            return [];
        }

        var duelists = new[] { room.Requester, room.Requested };
        foreach (var player in duelists)
        {
            await player.WarpToAsync(exit).ConfigureAwait(false);
        }

        return duelists;
    }

    /// <summary>
    /// Takes a spectator out of the duel room it watches, through the exit.
    /// </summary>
    /// <param name="spectator">The spectator.</param>
    /// <param name="room">The duel room.</param>
    /// <returns><c>true</c> if the spectator left through the exit.</returns>
    public async ValueTask<bool> QuitChannelAsync(Player spectator, DuelRoom room)
    {
        if (!room.RemoveSpectator(spectator) || room.Exit is not { } exit)
        {
            return false;
        }

        await spectator.WarpToAsync(exit).ConfigureAwait(false);
        return true;
    }
}
