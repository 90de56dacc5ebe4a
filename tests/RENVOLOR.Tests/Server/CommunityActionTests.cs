/*
 * Starts a game server with the community plug-in active, connects a TCP client, and sends the
 * ClaimZalo community action twice with the same argument. After each send, the first packet
 * received is turned into state JSON. The first answer must report Ok and the second Pending.
 */
namespace RENVOLOR.Tests.Server;

using System.Buffers;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Channels;
using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns.Community;
using RENVOLOR.GameServer;
using RENVOLOR.Network;
using RENVOLOR.Network.Packets.ClientToServer;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Tests.GameLogicFeatures;
using BasicModel = RENVOLOR.Persistence.BasicModel;

public class CommunityActionTests
{
    [Fact]
    public async Task ZaloClaimOverTheWireOpensARequestWhichTheSecondClaimFindsPending()
    {
        var plugInManager = new PlugInManager(null, NullLoggerFactory.Instance, null);
        plugInManager.RegisterPlugIn<RENVOLOR.GameLogic.PlugIns.IPlayerStateChangedPlugIn, CommunityPlugIn>();
        plugInManager.ConfigurePlugIn(typeof(CommunityPlugIn).GUID, new PlugInConfiguration { TypeId = typeof(CommunityPlugIn).GUID, IsActive = true });
        var gameContext = new GameContext(new BasicModel.GameConfiguration(), DispatchProxy.Create<IPersistenceContextProvider, DefaultsProxy>(), plugInManager, NullLoggerFactory.Instance);
        // A new temporary file name on each run, so runs do not share one file.
        CommunityPlugIn.Get(gameContext)!.Configuration = new CommunityConfiguration { FileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json") };
        var server = new GameServer(0, "test", 0, 0, gameContext, () => "127.0.0.1", new LoginServer(), NullLoggerFactory.Instance);
        await server.StartAsync();
        try
        {
            var socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
            await socket.ConnectAsync("127.0.0.1", server.Port);
            await using var connection = Connection.Create(socket);
            var received = Channel.CreateUnbounded<byte[]>();
            connection.PacketReceived += packet => { received.Writer.TryWrite(packet.ToArray()); return ValueTask.CompletedTask; };
            _ = connection.BeginReceiveAsync();
            // The player shows up asynchronously after the socket is accepted; this loop polls
            // every 10 ms and has no timeout of its own.
            while ((await gameContext.GetPlayersAsync()).Count == 0)
            {
                await Task.Delay(10);
            }

            var player = (await gameContext.GetPlayersAsync()).Single();
            // The account and character are set directly on the server-side player, without a
            // login, before the actions are sent.
            player.Account = new BasicModel.Account { LoginName = "anna" };
            await player.SetSelectedCharacterAsync(new BasicModel.Character { Name = "Anna", Inventory = new BasicModel.ItemStorage() });
            var answers = new List<string?>();
            for (var i = 0; i < 2; i++)
            {
                await connection.SendAsync(() =>
                {
                    // GetSpan may return more than asked, so the span is cut to the exact packet
                    // size, and that length is returned to SendAsync.
                    var length = RenvolorCommunityActionRef.GetRequiredSize("Anna Z");
                    _ = new RenvolorCommunityActionRef(connection.Output.GetSpan(length)[..length]) { Action = RenvolorCommunityAction.RenvolorCommunityActionType.ClaimZalo, Argument = "Anna Z" };
                    return length;
                });
                // Each claim waits up to 5 seconds for one received packet before the next is
                // sent, so answers[0] and answers[1] stay in order.
                answers.Add(GameClient.GameClient.StateJson(await received.Reader.ReadAsync().AsTask().WaitAsync(TimeSpan.FromSeconds(5))));
            }

            Assert.Contains("\"event\":{\"type\":\"zalo\",\"result\":\"Ok\"", answers[0]);
            Assert.Contains("\"event\":{\"type\":\"zalo\",\"result\":\"Pending\"", answers[1]);
        }
        finally
        {
            // Shutdown sits in finally, so the listening server is stopped even when an assertion
            // fails.
            await server.ShutdownAsync();
        }
    }
}
