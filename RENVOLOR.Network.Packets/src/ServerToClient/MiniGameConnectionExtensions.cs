namespace RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// Sends the answers to a mini game entry: the enter result of Blood Castle and Devil Square, and of Chaos Castle;
/// and the state of a Blood Castle or Chaos Castle game.
/// </summary>
public static class MiniGameConnectionExtensions
{
    public static ValueTask SendBloodCastleEnterResultAsync(this IConnection connection, BloodCastleEnterResult.EnterResult result)
        => connection.SendAsync(() =>
        {
            _ = new BloodCastleEnterResult(connection.Output.GetMemory(BloodCastleEnterResult.Length)[..BloodCastleEnterResult.Length]) { Result = result };
            return BloodCastleEnterResult.Length;
        });

    public static ValueTask SendChaosCastleEnterResultAsync(this IConnection connection, ChaosCastleEnterResult.EnterResult result)
        => connection.SendAsync(() =>
        {
            _ = new ChaosCastleEnterResultRef(connection.Output.GetSpan(ChaosCastleEnterResultRef.Length)[..ChaosCastleEnterResultRef.Length]) { Result = result };
            return ChaosCastleEnterResultRef.Length;
        });

    public static ValueTask SendBloodCastleStateAsync(this IConnection connection, BloodCastleState.Status state, ushort secondsLeft, ushort maxMonster, ushort curMonster)
        => connection.SendAsync(() =>
        {
            _ = new BloodCastleState(connection.Output.GetMemory(BloodCastleState.Length)[..BloodCastleState.Length]) { State = state, RemainSecond = secondsLeft, MaxMonster = maxMonster, CurMonster = curMonster };
            return BloodCastleState.Length;
        });
}
