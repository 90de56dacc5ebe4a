namespace RENVOLOR.Network.Packets.ServerToClient;

/// <summary>
/// Sends the answers to a mini game entry: the enter result of Blood Castle and Devil Square, and of Chaos Castle.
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
}
