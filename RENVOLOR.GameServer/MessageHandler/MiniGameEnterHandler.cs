namespace RENVOLOR.GameServer;

using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.MiniGames;
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.Network.Packets.ClientToServer;
using RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// The mini game entry: the running game of the type and game level lets the player enter
/// (<see cref="MiniGameContext.TryEnterAsync"/>) while its entrance is open and it has space, if the definition's entry
/// rules let it. Blood Castle and Devil Square answer with 001's Blood Castle enter result, Chaos Castle with its enter
/// result (a result which the one has and the other hasn't goes as failed), another game refuses with the message that
/// the entry failed; a player without the fee is told so; a player who entered gets the map and position it entered, too.
/// </summary>
public sealed partial class PacketHandler
{
    partial void AddMiniGameHandler(Dictionary<(byte Code, byte SubCode), Func<RemotePlayer, Memory<byte>, ValueTask>> handlers)
        => handlers[(MiniGameEnterRequestRef.Code, MiniGameEnterRequestRef.SubCode)] = async (player, packet) =>
        {
            if (packet.Length < MiniGameEnterRequestRef.Length || player.SelectedCharacter is null)
            {
                return;
            }

            var (type, level) = ReadMiniGameEnterRequest(packet.Span);
            var game = player.GameContext.MiniGames.GetRunningMiniGames(type).FirstOrDefault(g => g.Definition.GameLevel == level);
            var result = game is null ? MiniGameEnterResult.NotOpen : await game.TryEnterAsync(player).ConfigureAwait(false);
            var entered = result == MiniGameEnterResult.Success;
            await (type switch
            {
                MiniGameType.BloodCastle or MiniGameType.DevilSquare => player.Connection.SendBloodCastleEnterResultAsync(
                    result is MiniGameEnterResult.NotEnoughMoney or MiniGameEnterResult.PlayerKillerCantEnter ? BloodCastleEnterResult.EnterResult.Failed : (BloodCastleEnterResult.EnterResult)result),
                MiniGameType.ChaosCastle => player.Connection.SendChaosCastleEnterResultAsync(
                    result is MiniGameEnterResult.CharacterLevelTooHigh or MiniGameEnterResult.CharacterLevelTooLow ? ChaosCastleEnterResult.EnterResult.Failed : (ChaosCastleEnterResult.EnterResult)result),
                _ when !entered => player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.MiniGameEnterFailed)),
                _ => ValueTask.CompletedTask,
            }).ConfigureAwait(false);
            if (result == MiniGameEnterResult.NotEnoughMoney)
            {
                await player.ShowLocalizedBlueMessageAsync(nameof(PlayerMessage.NotEnoughMoneyToEnter)).ConfigureAwait(false);
            }

            if (entered)
            {
                await SendPositionAsync(player).ConfigureAwait(false);
            }
        };

    private static (MiniGameType Type, byte Level) ReadMiniGameEnterRequest(Span<byte> packet)
    {
        MiniGameEnterRequestRef request = packet;
        return ((MiniGameType)request.GameType, request.GameLevel);
    }
}
