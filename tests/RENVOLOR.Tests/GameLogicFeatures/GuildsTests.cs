/*
 * Verifies that guild experience from an event win, awarded through the guilds plug-in for a
 * member, raises that guild's level by the configured thresholds. GuildServer is a DispatchProxy
 * used for both the guild server and the event publisher interfaces. It answers the guild id and
 * name queries with fixed values, so the plug-in's engine records progress under the shared
 * GuildId.
 */
namespace RENVOLOR.Tests.GameLogicFeatures;

using System.Reflection;
using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.PlugIns.Guilds;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using BasicModel = RENVOLOR.Persistence.BasicModel;

public class GuildsTests
{
    /// <summary>
    /// Static, so the proxy's answer and the progress lookup use the same id; a new value is drawn
    /// each time the test class is loaded.
    /// </summary>
    private static readonly Guid GuildId = Guid.NewGuid();

    [Fact]
    public async Task AnEventWonByAMemberRaisesTheGuildToTheLevelOfItsExperience()
    {
        var plugInManager = new PlugInManager(null, NullLoggerFactory.Instance, null);
        var context = new GameServerContext(1, new GameServerConfiguration(), new BasicModel.GameConfiguration(), DispatchProxy.Create<RENVOLOR.Persistence.IPersistenceContextProvider, DefaultsProxy>(),
            plugInManager, NullLoggerFactory.Instance, DispatchProxy.Create<IGuildServer, GuildServer>(), DispatchProxy.Create<IEventPublisher, GuildServer>());
        var player = new Player(context) { Account = new BasicModel.Account { LoginName = "anna" } };
        await player.SetSelectedCharacterAsync(new BasicModel.Character { Id = Guid.NewGuid(), Name = "Anna", Inventory = new BasicModel.ItemStorage() });
        player.GuildStatus = new GuildMemberStatus(7, GuildPosition.NormalMember);
        // Level 1 has no threshold, level 2 needs 50 experience and level 3 needs 100. The file
        // name is a new temporary path on every run.
        var configuration = new GuildsConfiguration { FileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"), Levels = [new() { Level = 1 }, new() { Level = 2, Xp = 50 }, new() { Level = 3, Xp = 100 }] };
        var plugIn = new GuildsPlugIn { Configuration = configuration };

        await plugIn.AddForPlayerAsync(player, GuildXpSource.EventWin);

        var progress = plugIn.GetEngine().Progress(GuildId, DateTime.UtcNow)!;
        // The expected 60 experience reaches the 50 threshold but not 100, so the guild must be at
        // level 2.
        Assert.Equal((60L, 2), (progress.Xp, progress.Level));
    }

    public class GuildServer : DispatchProxy
    {
        /// <summary>
        /// Calls not matched by name get a completed ValueTask, which covers the event publisher
        /// calls too.
        /// </summary>
        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) => targetMethod?.Name switch
        {
            nameof(IGuildServer.GetPersistentGuildIdAsync) => ValueTask.FromResult<Guid?>(GuildId),
            nameof(IGuildServer.GetPersistentGuildNameAsync) => ValueTask.FromResult<string?>("Dragons"),
            _ => ValueTask.CompletedTask,
        };
    }
}
