/*
 * Drives the escrow plug-in over a raw network connection rather than the game client, because the
 * escrow command packet is written by hand. The receive loop copies every packet the server sends
 * into an unbounded channel. The test reads only the first one, with a five-second limit, so the
 * open command's answer has to be the first packet the server sends after the account is set.
 */
namespace RENVOLOR.Tests.Server;

using System.Buffers;
using System.Net.Sockets;
using System.Threading.Channels;
using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.GameLogic.PlugIns.Escrow;
using RENVOLOR.GameServer;
using RENVOLOR.Network;
using RENVOLOR.Network.Packets.ClientToServer;
using RENVOLOR.PlugIns;
using RENVOLOR.Tests.GameLogic;
using BasicModel = RENVOLOR.Persistence.BasicModel;

public class EscrowCommandTests
{
    [Fact]
    public async Task OpeningTheEscrowWindowAnswersWithTheStateAndThePayloadAsBuyer()
    {
        var test = new GameLogicTestContext();
        test.PlugInManager.RegisterPlugIn<RENVOLOR.GameLogic.PlugIns.IPlayerStateChangedPlugIn, EscrowContractsPlugIn>();
        test.PlugInManager.ConfigurePlugIn(typeof(EscrowContractsPlugIn).GUID, new PlugInConfiguration { TypeId = typeof(EscrowContractsPlugIn).GUID, IsActive = true });
        var plugIn = EscrowContractsPlugIn.Get(test.GameContext)!;
        // Starts from the plug-in's default configuration, then points its file at a unique temp
        // path so runs do not share data.
        plugIn.Configuration = (EscrowConfiguration)plugIn.CreateDefaultConfig();
        plugIn.Configuration.FileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        var server = new GameServer(0, "test", 0, 0, test.GameContext, () => "127.0.0.1", new LoginServer(), NullLoggerFactory.Instance);
        await server.StartAsync();
        try
        {
            var socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
            await socket.ConnectAsync("127.0.0.1", server.Port);
            await using var connection = Connection.Create(socket);
            var received = Channel.CreateUnbounded<byte[]>();
            // ToArray copies each packet so that it outlives the handler call that delivered it.
            connection.PacketReceived += packet => { received.Writer.TryWrite(packet.ToArray()); return ValueTask.CompletedTask; };
            // The receive loop runs in the background; its task is discarded on purpose.
            _ = connection.BeginReceiveAsync();
            while ((await test.GameContext.GetPlayersAsync()).Count == 0)
            {
                await Task.Delay(10);
            }

            (await test.GameContext.GetPlayersAsync()).Single().Account = new BasicModel.Account { LoginName = "anna" };
            await connection.SendAsync(() =>
            {
                var length = RenvolorEscrowCommandRef.GetRequiredSize("Bob");
                // The packet is written straight into the connection's output buffer, sized by
                // GetRequiredSize for the payload "Bob", and the returned length tells SendAsync
                // how many bytes to send.
                _ = new RenvolorEscrowCommandRef(connection.Output.GetSpan(length)[..length]) { Action = EscrowContractsPlugIn.OpenAction, Payload = "Bob" };
                return length;
            });

            var answer = await received.Reader.ReadAsync().AsTask().WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Contains("\"buyer\":\"Bob\"", GameClient.GameClient.StateJson(answer));
        }
        finally
        {
            await server.ShutdownAsync();
        }
    }
}
