namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.Missions;
using RENVOLOR.GameLogic.PlugIns.Onboarding;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The request of the missions window: the player gets the state of the active MissionsPlugIn, and the active
/// OnboardingPlugIn hears that the missions window was opened.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddMissionsHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorMissionsRequest.SubCode] = async (player, _) =>
        {
            if (MissionsPlugIn.Get(player.GameContext) is not { } plugIn)
            {
                return;
            }

            await plugIn.SendBoardAsync(player, true).ConfigureAwait(false);
            if (OnboardingPlugIn.Get(player.GameContext) is { } onboarding)
            {
                await onboarding.MissionsOpenedAsync(player).ConfigureAwait(false);
            }
        };
}
