namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.Onboarding;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The request of the onboarding window: the player gets the state of the active OnboardingPlugIn.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddOnboardingHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorOnboardingRequest.SubCode] = (player, _) => OnboardingPlugIn.Get(player.GameContext) is { } plugIn ? plugIn.SendStateAsync(player, true) : ValueTask.CompletedTask;
}
