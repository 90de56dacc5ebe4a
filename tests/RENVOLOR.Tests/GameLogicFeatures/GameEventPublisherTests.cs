/*
 * Checks that a chat message sent by a player reaches the game server's event publisher when the
 * publishing plug-in is registered and set to publish chat messages. RecordingPublisher is a
 * DispatchProxy that implements IEventPublisher and keeps every event passed to GameEventAsync.
 * The test then asserts that exactly one chat event arrived, carrying the server id, the character
 * name and the text.
 */
using System.Reflection;
using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.PlugIns.GameEvents;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using RENVOLOR.Tests.GameLogic;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.GameLogicFeatures;

public class GameEventPublisherTests
{
    [Fact]
    public async Task AChatMessageIsHandedToTheServersEventPublisher()
    {
        var plugInManager = new PlugInManager(null, NullLoggerFactory.Instance, null);
        plugInManager.RegisterPlugIn<IChatMessageSentPlugIn, GameEventPublisherPlugIn>();
        // Activates the plug-in, and its JSON custom configuration sets PublishChatMessages to
        // true; the single-event assertion below expects that setting to be in force.
        plugInManager.ConfigurePlugIn(typeof(GameEventPublisherPlugIn).GUID, new PlugInConfiguration { TypeId = typeof(GameEventPublisherPlugIn).GUID, IsActive = true, CustomConfiguration = """{"PublishChatMessages":true}""" });
        var publisher = DispatchProxy.Create<IEventPublisher, RecordingPublisher>();
        // Server id 3 must come back as the event's ServerId, and the recorder is passed in as the
        // context's event publisher.
        var context = new GameServerContext(3, new BasicModel.GameServerConfiguration(), new BasicModel.GameConfiguration(), DispatchProxy.Create<IPersistenceContextProvider, GameLogicTestContext.UnusedPersistence>(), plugInManager, NullLoggerFactory.Instance, DispatchProxy.Create<IGuildServer, GameLogicTestContext.UnusedPersistence>(), publisher);
        var player = new Player(context) { Account = new BasicModel.Account { LoginName = "anna" } };
        // The character name "Anna", not the login name "anna", is what the event must report as
        // SenderName.
        await player.SetSelectedCharacterAsync(new BasicModel.Character { Name = "Anna", Inventory = new BasicModel.ItemStorage() });

        await new ChatMessageAction().ChatMessageAsync(player, "hello");

        // DispatchProxy.Create returns an instance of a generated type derived from
        // RecordingPublisher, so casting through object reaches its Events list. Assert.Single
        // fails if any other event was published.
        var chat = Assert.IsType<ChatMessageEvent>(Assert.Single(((RecordingPublisher)(object)publisher).Events));
        Assert.Equal((3, "Anna", "hello"), (chat.ServerId, chat.SenderName, chat.Message));
    }

    /// <summary>An event publisher which keeps the game events.</summary>
    public class RecordingPublisher : DispatchProxy
    {
        public List<GameEvent> Events { get; } = [];

        /// <summary>
        /// Every interface call arrives here, but only GameEventAsync calls are recorded; the event
        /// is taken from the first argument.
        /// </summary>
        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
        {
            if (targetMethod?.Name == nameof(IEventPublisher.GameEventAsync))
            {
                this.Events.Add((GameEvent)args![0]!);
            }

            // Each call, recorded or not, returns a completed ValueTask.
            return ValueTask.CompletedTask;
        }
    }
}
