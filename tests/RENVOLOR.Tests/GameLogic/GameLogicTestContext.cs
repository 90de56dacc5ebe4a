/*
 * Builds a GameContext around a fresh PlugInManager and a proxy persistence. It adds players that
 * have a selected character and a view that records shown messages. Tests register plug-ins on
 * PlugInManager, create players through CreatePlayerAsync and read Messages to check
 * announcements.
 */
using System.Reflection;
using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Views;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.GameLogic;

/// <summary>
/// A game context with a real plug-in manager; the persistence isn't reached by these tests.
/// </summary>
internal sealed class GameLogicTestContext
{
    public GameLogicTestContext()
    {
        this.PlugInManager = new PlugInManager(null, NullLoggerFactory.Instance, null);
        // The persistence is a DispatchProxy; any call it has no answer for throws
        // NotSupportedException.
        this.GameContext = new GameContext(new BasicModel.GameConfiguration(), DispatchProxy.Create<IPersistenceContextProvider, UnusedPersistence>(), this.PlugInManager, NullLoggerFactory.Instance);
    }

    public PlugInManager PlugInManager { get; }

    public GameContext GameContext { get; }

    public async Task<(Player Player, MessageView Messages)> CreatePlayerAsync(string name, CharacterStatus status = CharacterStatus.Normal)
    {
        var player = new Player(this.GameContext) { Account = new BasicModel.Account { LoginName = name } };
        var character = new BasicModel.Character { Name = name, CharacterStatus = status, Inventory = new BasicModel.ItemStorage() };
        // The character is selected and the message view attached before the player is added to
        // the game context, so every message sent once the player joins is recorded.
        await player.SetSelectedCharacterAsync(character);
        var messages = new MessageView();
        player.ViewPlugIns.Add(messages);
        await this.GameContext.AddPlayerAsync(player);
        return (player, messages);
    }

    internal sealed class MessageView : IShowMessagePlugIn
    {
        /// <summary>
        /// Only the message text is kept; the message type is dropped.
        /// </summary>
        public List<string> Messages { get; } = [];

        public ValueTask ShowMessageAsync(string message, MessageType messageType = MessageType.BlueNormal)
        {
            this.Messages.Add(message);
            return ValueTask.CompletedTask;
        }
    }

    public class UnusedPersistence : DispatchProxy
    {
        /// <summary>
        /// Player and guild contexts are further proxies of this type, so their calls land here
        /// too. Guild membership reads as null, saves report success, and any other method throws
        /// NotSupportedException naming it. IllusionTempleTests extends this proxy with deletion.
        /// </summary>
        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) => targetMethod?.Name switch
        {
            nameof(IPersistenceContextProvider.CreateNewPlayerContext) => Create<IPlayerContext, UnusedPersistence>(),
            nameof(IPersistenceContextProvider.CreateNewGuildContext) => Create<IGuildServerContext, UnusedPersistence>(),
            nameof(IGuildServerContext.GetGuildMembershipAsync) => ValueTask.FromResult<GuildMembership?>(null),
            nameof(IContext.SaveChangesAsync) => ValueTask.FromResult(true),
            nameof(IDisposable.Dispose) => null,
            _ => throw new NotSupportedException(targetMethod?.Name),
        };
    }
}
