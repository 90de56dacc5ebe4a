/*
 * Puts one player carrying the relic into an Illusion Temple on map 45, starts the game, places a
 * storage NPC next to him and has him talk to it. Afterwards he must be on the Alliance team, the
 * Alliance must have one point and his inventory must be empty. Persistence is a proxy that
 * reports deletions as done.
 */
using System.Reflection;
using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.MiniGames;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Persistence;
using RENVOLOR.PlugIns;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.GameLogic;

public class IllusionTempleTests
{
    [Fact]
    public async Task ThePlayerHandsTheRelicInAtHisTeamStorageAndHisTeamScores()
    {
        // Only the two storage talk plug-ins are registered, so talking to the NPC reaches them
        // without any other plug-ins loaded.
        var plugIns = new PlugInManager(null, NullLoggerFactory.Instance, null);
        plugIns.RegisterPlugIn<IPlayerTalkToNpcPlugIn, IllusionTempleAllianceStorageTalkPlugIn>();
        plugIns.RegisterPlugIn<IPlayerTalkToNpcPlugIn, IllusionTempleIllusionStorageTalkPlugIn>();
        using var gameContext = new GameContext(new BasicModel.GameConfiguration(), DispatchProxy.Create<IPersistenceContextProvider, DeletingPersistence>(), plugIns, NullLoggerFactory.Instance);
        var mapDefinition = new BasicModel.GameMapDefinition { Number = 45 };
        gameContext.Configuration.Maps.Add(mapDefinition);
        var map = (await gameContext.GetMapAsync(45))!;
        var player = new Player(gameContext) { Account = new BasicModel.Account { LoginName = "Runner" } };
        await player.SetSelectedCharacterAsync(new BasicModel.Character { Name = "Runner", Inventory = new BasicModel.ItemStorage() });
        await gameContext.AddPlayerAsync(player);
        // The player stands on tile 10,10 and the NPC is spawned on 11,11, one step away.
        await player.WarpToAsync(new BasicModel.ExitGate { Map = mapDefinition, X1 = 10, X2 = 10, Y1 = 10, Y2 = 10 });
        // The relic takes its group and number from the temple's own constants and is 1x1, so it
        // fits in the empty inventory.
        var relic = new BasicModel.Item { Definition = new BasicModel.ItemDefinition { Group = IllusionTempleContext.RelicItemGroup, Number = IllusionTempleContext.RelicItemNumber, Width = 1, Height = 1 } };
        await player.Inventory!.AddItemAsync(relic);

        var temple = new IllusionTempleContext(new BasicModel.MiniGameDefinition(), gameContext, map);
        await temple.OpenEntranceAsync();
        Assert.Equal(MiniGameEnterResult.Success, await temple.TryEnterAsync(player));
        await temple.StartAsync();
        var allianceStorage = new NonPlayerCharacter(new BasicModel.MonsterSpawnArea { X1 = 11, X2 = 11, Y1 = 11, Y2 = 11 }, new BasicModel.MonsterDefinition { Number = 383 }, map);
        allianceStorage.Initialize();
        await map.AddAsync(allianceStorage);

        await new TalkNpcAction().TalkToNpcAsync(player, allianceStorage);

        Assert.Equal(IllusionTempleTeam.Alliance, temple.GetTeam(player));
        Assert.Equal(1, temple.GetScore(IllusionTempleTeam.Alliance));
        Assert.Empty(player.Inventory.Items);
    }

    /// <summary>
    /// Answers CreateNewPlayerContext with another proxy of this class, so the player's own context
    /// also reports every DeleteAsync as successful without touching storage; all other calls go to
    /// the base proxy.
    /// </summary>
    internal class DeletingPersistence : GameLogicTestContext.UnusedPersistence
    {
        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) => targetMethod?.Name switch
        {
            nameof(IPersistenceContextProvider.CreateNewPlayerContext) => Create<IPlayerContext, DeletingPersistence>(),
            nameof(IContext.DeleteAsync) => ValueTask.FromResult(true),
            _ => base.Invoke(targetMethod, args),
        };
    }
}
