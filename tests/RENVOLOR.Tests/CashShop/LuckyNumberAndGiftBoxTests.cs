/*
 * Covers two cash-shop plug-ins. The first test runs a lucky-number round through the engine, with
 * a state file in a temporary folder that is deleted afterwards, and checks that the exact-match
 * winner is paid. The second test fills every bag slot of an inventory and checks that
 * GiftBoxPacking still plans the reward, putting it in the first inventory-extension slot.
 */
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.GiftBox;
using RENVOLOR.GameLogic.PlugIns.GiftCodes;
using RENVOLOR.GameLogic.PlugIns.LuckyNumber;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.CashShop;

public class LuckyNumberAndGiftBoxTests
{
    [Fact]
    public void ALuckyNumberDrawPaysThePickOfTheDrawnNumber()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        try
        {
            var engine = new LuckyNumberEngine(new LuckyNumberConfiguration(), LuckyNumberStore.Open(Path.Combine(dir, "state.json")), true);
            // 02:00 UTC is 13:00 in Sydney, before the default 20:00 draw, so the picks key today's round.
            var now = new DateTime(2026, 12, 19, 2, 0, 0, DateTimeKind.Utc);
            engine.Pick("bob", "Bobby", 7, now, "game");
            engine.Pick("ann", "Anna", 8, now, "game");

            // The drawn number is 7, which only bob picked, so ann gets no exact-tier prize.
            var outcome = engine.DrawNow(now, 7)!;

            var winner = Assert.Single(outcome.Winners, w => w.Tier == "exact");
            // The 100 coins come from the default LuckyNumberConfiguration.
            Assert.Equal(("bob", 100), (winner.LoginName, winner.Coins));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public async Task AGiftBoxRewardIsPackedIntoAnInventoryExtensionWhenTheBagIsFull()
    {
        var jewel = new BasicModel.ItemDefinition { Group = 14, Number = 13, Width = 1, Height = 1, Durability = 1 };
        var configuration = new BasicModel.GameConfiguration();
        configuration.Items.Add(jewel);
        // Range starts at the first slot after the equipment and has just enough entries to reach
        // the slot before the first extension slot, so every bag slot holds one 1x1 jewel.
        var bag = Enumerable.Range(InventoryConstants.EquippableSlotsCount, InventoryConstants.FirstExtensionItemSlotIndex - InventoryConstants.EquippableSlotsCount)
            .Select(slot => (Item)new BasicModel.Item { Definition = jewel, ItemSlot = (byte)slot }).ToList();
        var reward = new GiftCodeReward { Items = [new GiftCodeItem { Group = 14, Number = 13 }] };

        var (status, planned) = await GiftBoxPacking.PlanAsync(configuration, bag, 1, reward);

        Assert.Equal(GiftBoxPackingStatus.Ready, status);
        // With the bag full, the single planned item goes to the first extension slot.
        Assert.Equal(InventoryConstants.FirstExtensionItemSlotIndex, Assert.Single(planned).ItemSlot);
    }
}
