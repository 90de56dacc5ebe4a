namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.Onboarding;
using RENVOLOR.Network.Packets.ClientToServer;
using ActionType = RENVOLOR.Network.Packets.ClientToServer.RenvolorOnboardingAction.RenvolorOnboardingActionType;

/// <summary>
/// The action of the onboarding window: skipping the guide or a step, or claiming the rewards;
/// the active OnboardingPlugIn handles it and answers with the state.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddOnboardingActionHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorOnboardingActionRef.SubCode] = (player, packet) =>
        {
            if (packet.Length <= 4 || OnboardingPlugIn.Get(player.GameContext) is not { } plugIn)
            {
                return ValueTask.CompletedTask;
            }

            return ((RenvolorOnboardingActionRef)packet.Span).Action switch
            {
                ActionType.SkipGuide => plugIn.SkipAsync(player),
                ActionType.SkipStep => plugIn.SkipStepAsync(player),
                ActionType.ClaimRewards => plugIn.ClaimAsync(player),
                _ => ValueTask.CompletedTask,
            };
        };
}
