/*
 * Registers the castle siege request handlers in the table keyed by code and subcode. Each handler
 * except registration first drops a packet shorter than its request's fixed length. It then reads
 * the fields through the request's ref struct and passes them to a static castle siege action,
 * most of them with the player's castle siege context.
 */
namespace RENVOLOR.GameServer;

using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.CastleSiege.Actions;
using RENVOLOR.GameLogic.Views.CastleSiege;
using RENVOLOR.Network.Packets.ClientToServer;

/// <summary>
/// The castle siege requests (codes chosen, as 001 has none): the gate of the lever last talked to opens or closes
/// through <see cref="CastleSiegeGateOperateAction.OperateAsync"/>; a defense structure is bought, repaired or listed
/// through <see cref="CastleSiegeNpcBuyAction"/>, <see cref="CastleSiegeNpcRepairAction"/> and
/// <see cref="CastleSiegeNpcListAction"/>; a siege command goes through <see cref="CastleSiegeGuildCommandAction"/>.
/// The answers are the castle siege views' lines.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddCastleSiegeHandlers(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
    {
        // Any nonzero Open byte opens the gate, so 2 acts like 1; only 0 closes it.
        handlers[(CastleSiegeGateOperateRequestRef.Code, CastleSiegeGateOperateRequestRef.SubCode)] = (player, packet) =>
            packet.Length < CastleSiegeGateOperateRequestRef.Length
                ? ValueTask.CompletedTask
                : CastleSiegeGateOperateAction.OperateAsync(player, ((CastleSiegeGateOperateRequestRef)packet.Span).Open != 0);
        handlers[(CastleSiegeNpcBuyRequestRef.Code, CastleSiegeNpcBuyRequestRef.SubCode)] = async (player, packet) =>
        {
            if (packet.Length >= CastleSiegeNpcBuyRequestRef.Length)
            {
                // A ref struct over the span can't be kept across an await, so its fields are
                // copied into locals before the action is awaited.
                CastleSiegeNpcBuyRequestRef request = packet.Span;
                var (number, index) = (request.NpcNumber, request.NpcIndex);
                await CastleSiegeNpcBuyAction.BuyAsync(player, player.GetCastleSiegeContext()!, number, index).ConfigureAwait(false);
            }
        };
        handlers[(CastleSiegeNpcRepairRequestRef.Code, CastleSiegeNpcRepairRequestRef.SubCode)] = async (player, packet) =>
        {
            if (packet.Length >= CastleSiegeNpcRepairRequestRef.Length)
            {
                // As with the buy request, the fields are copied out before the await because the
                // ref struct can't outlive it.
                CastleSiegeNpcRepairRequestRef request = packet.Span;
                var (number, index) = (request.NpcNumber, request.NpcIndex);
                await CastleSiegeNpcRepairAction.RepairAsync(player, player.GetCastleSiegeContext()!, number, index).ConfigureAwait(false);
            }
        };
        handlers[(CastleSiegeNpcListRequestRef.Code, CastleSiegeNpcListRequestRef.SubCode)] = async (player, packet) =>
        {
            if (packet.Length >= CastleSiegeNpcListRequestRef.Length)
            {
                // The field is cast to short, the number type that ShowDefenseStructuresAsync
                // takes.
                var number = (short)((CastleSiegeNpcListRequestRef)packet.Span).MonsterNumber;
                await CastleSiegeNpcListAction.ShowDefenseStructuresAsync(player, player.GetCastleSiegeContext()!, number).ConfigureAwait(false);
            }
        };
        // Like the gate and mark handlers, this handler returns the action's task directly rather
        // than awaiting it inside an async lambda.
        handlers[(CastleSiegeCommandRequestRef.Code, CastleSiegeCommandRequestRef.SubCode)] = (player, packet) =>
        {
            if (packet.Length < CastleSiegeCommandRequestRef.Length)
            {
                return ValueTask.CompletedTask;
            }

            CastleSiegeCommandRequestRef request = packet.Span;
            // The cast doesn't check that the value is defined in CastleSiegeCommandType, so any
            // byte reaches the action as that enum value.
            return CastleSiegeGuildCommandAction.IssueCommandAsync(player, player.GetCastleSiegeContext()!, request.Team, request.PositionX, request.PositionY, (CastleSiegeCommandType)request.Command);
        };
        // Registration reads no fields, so the packet isn't checked for length and any packet with
        // these codes triggers it.
        handlers[(CastleSiegeRegisterRequestRef.Code, CastleSiegeRegisterRequestRef.SubCode)] = (player, _) => CastleSiegeRegistrationAction.RegisterAsync(player);
        handlers[(CastleSiegeMarkRequestRef.Code, CastleSiegeMarkRequestRef.SubCode)] = (player, packet) =>
            packet.Length < CastleSiegeMarkRequestRef.Length
                ? ValueTask.CompletedTask
                : CastleSiegeRegistrationAction.HandInMarkAsync(player, ((CastleSiegeMarkRequestRef)packet.Span).Slot);
    }
}
