// Stand-in for the players' game client. Usage: GameClient <host> <connect server port> <username> <ticket> [step...]
// It asks the connect server for the game servers, connects to the first, logs in with the ticket, sends the steps
// one after the other (a feature's request, missions by default; characters, create:<class>:<name>, select:<name>,
// chat:<text>, npc:<NPC number>, skill:<skill number>:<monster number>[:<player name>], pickup, jewelbank:, leftovers:, mountchain:, muun:, pentagram:, ranking:<action>[:…],
// whisper:<name>:<text>, pin:<PIN>, duelchannel:<channel>, duelquit:<channel>, arena:<action>:<index>, duelstop) and prints everything that comes back, until nothing came for a few seconds.
// An item move, a mix and a mini game entry: move:<inventory|chaos|vault|store>:<slot>:<…>:<slot>, mix:<number>, minigame:<type>:<level>.
// A purchase from the opened merchant, a sale to it, an item's use and drop: buy:<store slot>, sell:<slot>, use:<slot>, drop:<slot>.
// The cash shop and escrow: cashshop:<open|close|buy>[:<package>], escrow:<action>[:<payload>].
// Guilds: guildcreate:<guild name>, guildjoin:<guild master>, guildanswer:<name>:<0|1>, alliance:<guild master>,
// allianceanswer:<guild master>:<0|1>.
// Trade and personal store: trade:<name>, tradeanswer:<name>:<0|1>, tradeitem:<slot>, trademoney:<amount>, tradeconfirm, tradecancel,
// store:<open|close>, storeview:<name>, storebuy:<name>:<store slot>.
// The castle siege: gate:<1|0>, siegebuy:<NPC number>:<index>, siegerepair:<NPC number>:<index>, siegelist:<NPC number>, siegecommand:<group>:<x>:<y>:<command>, siegeregister, siegemark:<slot>.
using GameClient;

if (args.Length < 4)
{
    Console.Error.WriteLine("Usage: GameClient <host> <connect server port> <username> <ticket> [characters|create:<class>:<name>|select:<name>|chat:<text>|npc:<number>|skill:<skill>:<monster>[:<player name>]|pickup|jewelbank:<action>[:<slot>[:<amount>[:<key>]]]|leftovers:<action>[:<id>]|mountchain:<action>[:<id>]|muun:<action>[:<slot>]|pentagram:<action>[:<slot>[:<index>[:<terms>]]]|ranking:<action>[:<payload>]|whisper:<name>:<text>|pin:<PIN>|duelchannel:<channel>|duelquit:<channel>|arena:<action>:<index>|duel:<name>|duelresponse:<name>:<0|1>|duelstop|"
        + "move:<storage>:<slot>:<storage>:<slot>|mix:<number>[:<socket slot>]|minigame:<type>:<level>|buy:<store slot>|sell:<slot>|use:<slot>|drop:<slot>|"
        + "cashshop:<open|close|buy:<package>>|escrow:<action>[:<payload>]|"
        + "guildcreate:<guild name>|guildjoin:<guild master>|guildanswer:<name>:<0|1>|alliance:<guild master>|allianceanswer:<guild master>:<0|1>|"
        + "trade:<name>|tradeanswer:<name>:<0|1>|tradeitem:<slot>|trademoney:<amount>|tradeconfirm|tradecancel|store:<open|close>|storeview:<name>|storebuy:<name>:<store slot>|"
        + "gate:<1|0>|siegebuy:<number>:<index>|siegerepair:<number>:<index>|siegelist:<number>|siegecommand:<group>:<x>:<y>:<command>|siegeregister|siegemark:<slot>|"
        + "itemstack[:split:<inventory|vault>:<slot>:<count>|:unlock:<kind>]|bugreport[:submit:<category>:<text>]|giftbox[:collect:<letter>:<character>]|vip[:daily|:purchase:<level>:<days>:<token>]|"
        + "rename:<old>:<new>|vaultpin:<PIN>:<password>|vaultpinremove:<password>|vaultunlock:<PIN>|"
        + string.Join('|', GameClient.GameClient.FeatureRequests.Keys) + "]...");
    return 2;
}

var timeout = TimeSpan.FromSeconds(5);
var steps = args.Length > 4 ? args[4..] : ["missions"];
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
foreach (var step in steps)
{
    Console.WriteLine("> " + step);
    await client.SendStepAsync(step);
    while (await ReceiveOrNullAsync(TimeSpan.FromSeconds(1)) is { } answer)
    {
        Console.WriteLine(GameClient.GameClient.Describe(answer));
    }
}

while (await ReceiveOrNullAsync(timeout) is { } packet)
{
    Console.WriteLine(GameClient.GameClient.Describe(packet));
}

return 0;

async Task<byte[]?> ReceiveOrNullAsync(TimeSpan wait)
{
    try
    {
        return await client.ReceiveAsync(wait);
    }
    catch (OperationCanceledException)
    {
        return null;
    }
}
