/*
 * Tests the item stack, bug report, gift box and VIP requests with one client on a fresh account.
 * Each answer is a JSON line read by its prefix. Unlocking the Jewels stack is refused until the
 * account holds 500 WCoinC, and a split is refused. A bug report echoes its text. A gift letter is
 * written directly into the state store; collecting an unknown id reports NotFound and the real id
 * reports Applied. The VIP offer is taken from the state answer and bought once the account holds
 * its price in its coin type.
 */
namespace RENVOLOR.Tests.Server;

using System.Text.Json;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.CashShop;
using RENVOLOR.GameLogic.PlugIns.GiftBox;
using RENVOLOR.GameLogic.PlugIns.GiftCodes;
using RENVOLOR.GameLogic.PlugIns.Vip;
using RENVOLOR.Persistence;
using RENVOLOR.Tests.EntityFramework;

/// <summary>
/// The item stack, bug report, gift box and VIP requests over the wire, with the stand-in game client against the
/// started server (GameOverTheWireTests' server start).
/// </summary>
[Collection(nameof(ServerStartTests))]
public sealed class GameOverTheWireServiceTests(GameOverTheWireTests.Server server) : IClassFixture<GameOverTheWireTests.Server>
{
    private readonly GameOverTheWireTests _wire = new(server);

    [DatabaseFact]
    public async Task ItemStackBugReportGiftBoxAndVipAnswerWhatTheirPlugInsComputed()
    {
        // The VIP, stack unlock and bug report stores outlive a test run; a new login starts them empty.
        await using var client = await this._wire.EnterWorldAsync("svc" + Guid.NewGuid().ToString("N")[..7], "Service");
        // This is the server-side player, used to set coins and to address the gift letter.
        var player = (await this._wire.GameServer.Context.GetPlayersAsync()).Single(p => p.Name == "Service");

        await client.SendStepAsync("itemstack:unlock:jewels");
        Assert.Contains("\"success\":false,\"message\":\"Unlocking Jewels needs 500", await Receive(client, "State 51"));
        // 500 is exactly the cost named in the refusal.
        player.Account!.SetCashShopCoins(CashShopCoinType.WCoinC, 500);
        await client.SendStepAsync("itemstack:unlock:jewels");
        var stacks = await Receive(client, "State 51");
        Assert.Contains("\"key\":\"jewels\",\"name\":\"Jewels\",\"free\":false,\"unlocked\":true", stacks);
        Assert.Contains("\"success\":true,\"message\":\"Unlocked: Jewels now stack up to 255 in one slot.\"", stacks);
        await client.SendStepAsync("itemstack:split:inventory:20:1");
        Assert.Contains("\"success\":false,\"message\":\"That can\\u0027t be split off this stack.\"", await Receive(client, "State 51"));

        await client.SendStepAsync("bugreport:submit:ui:The map button does nothing");
        var reports = await Receive(client, "State 55");
        Assert.Contains("\"text\":\"The map button does nothing\"", reports);
        Assert.Contains("\"success\":true", reports);

        var letterId = Guid.NewGuid();
        // The letter is written to the store backend for save/renvolor-state.json under the test's
        // base directory. It is addressed to this account's id, carries 1000 zen, and is valid
        // from now for one day.
        new GiftBoxDispatch(RenvolorPlayerStateRowStoreRegistry.GetBackend(Path.Combine(AppContext.BaseDirectory, "save", "renvolor-state.json")))
            .Send(letterId, "admin", "test", [player.Account.GetId()], "Welcome", "Chào", "A gift", "Quà", new GiftCodeReward { Zen = 1000 }, DateTime.UtcNow, DateTime.UtcNow.AddDays(1));
        // A random letter id is not found. Request numbers count up across this client's gift box
        // and VIP answers, from 1 to 5.
        await client.SendStepAsync($"giftbox:collect:{Guid.NewGuid()}:{player.SelectedCharacter!.GetId()}");
        Assert.Contains("\"status\":\"NotFound\"", await Receive(client, "Gift box state (request 1)"));
        await client.SendStepAsync($"giftbox:collect:{letterId}:{player.SelectedCharacter.GetId()}");
        var box = await Receive(client, "Gift box state (request 2)");
        Assert.Contains("\"received\":true", box);
        Assert.Contains("\"status\":\"Applied\"", box);

        this._wire.GameServer.Context.PlugInManager.ActivatePlugIn(typeof(VipPlugIn).GUID);
        VipPlugIn.Get(this._wire.GameServer.Context)!.Configuration = new VipConfiguration { Enabled = true };
        await client.SendStepAsync("vip:state");
        // The JSON starts after the first ": " in the line.
        var vip = JsonDocument.Parse((await Receive(client, "VIP state (request 3)")).Split(": ", 2)[1]).RootElement;
        var offer = vip.GetProperty("levels")[0].GetProperty("offers")[0];
        var purchase = $"vip:purchase:1:{offer.GetProperty("days")}:{offer.GetProperty("token").GetString()}";
        await client.SendStepAsync(purchase);
        Assert.Contains("\"status\":\"Refused\"", await Receive(client, "VIP state (request 4)"));
        // The account gets exactly the offer's price in the offer's coin type, falling back to the
        // default coin type when none is given.
        player.Account.SetCashShopCoins(offer.GetProperty("coinType").GetString() is { } coin ? Enum.Parse<CashShopCoinType>(coin) : default, offer.GetProperty("price").GetInt32());
        await client.SendStepAsync(purchase);
        Assert.Contains("\"levelId\":1", await Receive(client, "VIP state (request 5)"));
    }

    /// <summary>
    /// Shorthand for the shared ReceiveAsync with a prefix.
    /// </summary>
    private static Task<string> Receive(GameClient.GameClient client, string prefix) => GameOverTheWireTests.ReceiveAsync(client, prefix);
}
