namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic.PlugIns.Community;
using RENVOLOR.Network.Packets.ClientToServer;
using ActionType = RENVOLOR.Network.Packets.ClientToServer.RenvolorCommunityAction.RenvolorCommunityActionType;

/// <summary>
/// The action of the community window: claiming the Discord or the rewards, asking for the Zalo reward or
/// entering a code (the argument); the active CommunityPlugIn handles it and answers with the state.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddCommunityActionHandler(Dictionary<byte, Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[RenvolorCommunityActionRef.SubCode] = (player, packet) =>
        {
            if (packet.Length <= 4 || CommunityPlugIn.Get(player.GameContext) is not { } plugIn)
            {
                return ValueTask.CompletedTask;
            }

            RenvolorCommunityActionRef action = packet.Span;
            return action.Action switch
            {
                ActionType.ClaimDiscord => plugIn.ClaimDiscordAsync(player),
                ActionType.ClaimZalo => plugIn.RequestZaloAsync(player, action.Argument),
                ActionType.EnterCode => plugIn.EnterCodeAsync(player, action.Argument),
                ActionType.ClaimRewards => plugIn.ClaimAsync(player),
                _ => ValueTask.CompletedTask,
            };
        };
}
