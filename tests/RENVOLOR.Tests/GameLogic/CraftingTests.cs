/*
 * Checks one chaos machine mix end to end. The player talks to an adjacent NPC whose definition
 * holds a crafting, and the mix raises the level of the item in temporary storage. One recorder
 * plug-in sees both the talk and the crafting result: it is registered under two plug-in
 * interfaces, and the test expects a single active instance that handles both.
 */
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.NPC;
using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.GameLogic.PlayerActions.Items;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.GameLogic.Views.NPC;
using RENVOLOR.PlugIns;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.GameLogic;

public class CraftingTests
{
    [Fact]
    public async Task AMixAtTheTalkedToNpcUpgradesTheReferencedItemAndFiresTheCraftedPlugIns()
    {
        var context = new GameLogicTestContext();
        context.PlugInManager.RegisterPlugIn<IItemCraftedPlugIn, CraftRecorder>();
        context.PlugInManager.RegisterPlugIn<INpcTalkStartedPlugIn, CraftRecorder>();
        var mapDefinition = new BasicModel.GameMapDefinition { Number = 0 };
        context.GameContext.Configuration.Maps.Add(mapDefinition);
        var (player, _) = await context.CreatePlayerAsync("Mixer");
        // The player stands at (10, 10) and the NPC at (11, 11), one tile apart on the same map.
        await player.WarpToAsync(new BasicModel.ExitGate { Map = mapDefinition, X1 = 10, X2 = 10, Y1 = 10, Y2 = 10 });

        // SuccessPercent 100 keeps the mix from failing at random. Reference 1 ties the required
        // item to the result item, and AddLevel 1 turns the level 3 item into level 4.
        var settings = new BasicModel.SimpleCraftingSettings { SuccessPercent = 100 };
        settings.RequiredItems.Add(new BasicModel.ItemCraftingRequiredItem { Reference = 1, MinimumAmount = 1, MaximumItemLevel = 15 });
        settings.ResultItems.Add(new BasicModel.ItemCraftingResultItem { Reference = 1, AddLevel = 1 });
        var machine = new BasicModel.MonsterDefinition { Number = 238, NpcWindow = NpcWindow.ChaosMachine };
        // Crafting number 1 is the number passed to MixItemsAsync below.
        machine.ItemCraftings.Add(new BasicModel.ItemCrafting { Number = 1, SimpleCraftingSettings = settings });
        var map = (await context.GameContext.GetMapAsync(0))!;
        var npc = new NonPlayerCharacter(new BasicModel.MonsterSpawnArea { X1 = 11, X2 = 11, Y1 = 11, Y2 = 11 }, machine, map);
        npc.Initialize();
        await map.AddAsync(npc);
        var item = new BasicModel.Item { Definition = new BasicModel.ItemDefinition { MaximumItemLevel = 15 }, Level = 3 };
        // The item goes into temporary storage, which is the storage the mix works on in this
        // test.
        await player.TemporaryStorage.AddItemAsync(item);

        await new TalkNpcAction().TalkToNpcAsync(player, npc);
        await new ItemCraftAction().MixItemsAsync(player, 1);

        Assert.Same(npc, player.OpenedNpc);
        Assert.Equal(4, item.Level);
        var recorder = context.PlugInManager.GetActivePlugInsOf<CraftRecorder>().Single();
        Assert.Equal([CraftingResult.Success], recorder.Results);
        Assert.Equal([npc], recorder.TalkedTo);
        context.GameContext.Dispose();
    }

    [PlugIn]
    [Guid("9A8B7C6D-5E4F-4A3B-8C2D-1E0F9A8B7C6D")]
    public sealed class CraftRecorder : IItemCraftedPlugIn, INpcTalkStartedPlugIn
    {
        /// <summary>
        /// Results are appended in the order the crafted hook fires; the test expects exactly one
        /// Success.
        /// </summary>
        public List<CraftingResult> Results { get; } = [];

        public List<NonPlayerCharacter> TalkedTo { get; } = [];

        public ValueTask NpcTalkStartedAsync(Player player, NonPlayerCharacter npc)
        {
            this.TalkedTo.Add(npc);
            return ValueTask.CompletedTask;
        }

        public ValueTask ItemCraftedAsync(Player player, CraftingResult result)
        {
            this.Results.Add(result);
            return ValueTask.CompletedTask;
        }
    }
}
