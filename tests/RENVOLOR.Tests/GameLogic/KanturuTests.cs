/*
 * Runs a two-phase Kanturu game whose phases share one wave group and checks the broadcast phase
 * messages. The 300 ms Transition phase is expected to be won. The Nightmare phase, which has a
 * one-hour limit of its own, is expected to be lost within the polling window, so its deadline
 * comes from the shared group rather than from its own limit.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.MiniGames;
using RENVOLOR.GameLogic.MiniGames.Kanturu;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.GameLogic;

public class KanturuTests
{
    [Fact]
    public async Task APhaseRunsAgainstTheDeadlineOfItsWaveGroupAndIsLostWhenItPassesFirst()
    {
        var context = new GameLogicTestContext();
        var (player, messages) = await context.CreatePlayerAsync("Kanturer");
        var map = new BasicModel.GameMapDefinition();
        var nightmare = new BasicModel.MonsterDefinition { Designation = "Nightmare", ObjectKind = NpcObjectKind.Monster, IsActive = true };
        nightmare.Attributes.Add(new BasicModel.MonsterAttribute { AttributeDefinition = Stats.MaximumHealth, Value = 100 });
        // One Nightmare with 100 health spawns for wave 2 by event trigger; nothing in the test
        // attacks it.
        map.MonsterSpawns.Add(new BasicModel.MonsterSpawnArea { MonsterDefinition = nightmare, GameMap = map, Quantity = 1, SpawnTrigger = SpawnTrigger.Event, WaveNumber = 2 });
        var group = new KanturuWaveGroup("Refinery");
        var game = new KanturuContext(new BasicModel.MiniGameDefinition { Type = MiniGameType.Kanturu }, context.GameContext, new GameMap(map),
        [
            new() { Kind = KanturuPhaseKind.Transition, TimeLimit = TimeSpan.FromMilliseconds(300), TimeLimitGroup = group },
            new() { Kind = KanturuPhaseKind.Nightmare, TimeLimit = TimeSpan.FromHours(1), TimeLimitGroup = group },
        ]);
        await game.OpenEntranceAsync();
        Assert.Equal(MiniGameEnterResult.Success, await game.TryEnterAsync(player));

        await game.StartAsync();
        // Polls at most 100 × 50 ms, about five seconds, far below the Nightmare phase's one-hour
        // limit.
        for (var wait = 0; wait < 100 && game.State != MiniGameState.Ended; wait++)
        {
            await Task.Delay(50);
        }

        Assert.Equal(["Kanturu phase 1 (Transition): won", "Kanturu phase 2 (Nightmare): lost", "Kanturu defeat."], messages.Messages.Where(m => m.StartsWith("Kanturu phase") || m == "Kanturu defeat."));
        Assert.Null(player.CurrentMiniGame);
        context.GameContext.Dispose();
    }
}
