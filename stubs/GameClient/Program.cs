// Stand-in for the players' game client. Usage: GameClient <host> <connect server port> <username> <ticket> [feature]
// It asks the connect server for the game servers, connects to the first, logs in with the ticket, sends the
// feature's request (missions by default) and prints every state that comes back for a few seconds.
using GameClient;

if (args.Length < 4)
{
    Console.Error.WriteLine("Usage: GameClient <host> <connect server port> <username> <ticket> [" + string.Join('|', GameClient.GameClient.FeatureRequests.Keys) + "]");
    return 2;
}

var timeout = TimeSpan.FromSeconds(5);
var feature = args.Length > 4 ? args[4] : "missions";
(string Host, int Port) gameServer;
await using (var connectServer = await GameClient.GameClient.ConnectAsync(args[0], int.Parse(args[1])))
{
    var servers = await connectServer.RequestServerListAsync(timeout);
    Console.WriteLine("Game servers: " + string.Join(", ", servers.Select(s => $"{s.Id} ({s.Load}%)")));
    if (servers.Count == 0)
    {
        return 1;
    }

    gameServer = await connectServer.RequestConnectionInfoAsync(servers[0].Id, timeout);
}

Console.WriteLine($"Connecting to the game server {gameServer.Host}:{gameServer.Port}");
await using var client = await GameClient.GameClient.ConnectAsync(gameServer.Host, gameServer.Port);
await client.LoginWithTicketAsync(args[2], args[3]);
await client.RequestFeatureAsync(feature);
while (await ReceiveOrNullAsync() is { } packet)
{
    Console.WriteLine(GameClient.GameClient.StateJson(packet) is { } json ? $"State {packet[packet[0] is 0xC2 or 0xC4 ? 4 : 3]:X2}: {json}" : "Packet: " + Convert.ToHexString(packet));
}

return 0;

async Task<byte[]?> ReceiveOrNullAsync()
{
    try
    {
        return await client.ReceiveAsync(timeout);
    }
    catch (OperationCanceledException)
    {
        return null;
    }
}
