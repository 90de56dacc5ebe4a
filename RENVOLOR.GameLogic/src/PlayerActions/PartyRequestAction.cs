using System.ComponentModel;
using RENVOLOR.GameLogic.PlugIns;

namespace RENVOLOR.GameLogic.PlayerActions;

/// <summary>
/// Action around party requests.
/// </summary>
public class PartyRequestAction
{
    /// <summary>
    /// Determines whether a party between the two players is denied by an <see cref="IPartyRequestingPlugIn"/>.
    /// </summary>
    /// <param name="requester">The player who requested the party (for a join, the party master).</param>
    /// <param name="target">The player who joins.</param>
    /// <returns><c>true</c> if a plug-in denies the party.</returns>
    public static async ValueTask<bool> IsPartyDeniedAsync(Player requester, Player target)
    {
        if (requester.GameContext.PlugInManager.GetPlugInPoint<IPartyRequestingPlugIn>() is not { } plugIn)
        {
            return false;
        }

        var eventArgs = new CancelEventArgs();
        await plugIn.PartyRequestingAsync(requester, target, eventArgs).ConfigureAwait(false);
        return eventArgs.Cancel;
    }
}
