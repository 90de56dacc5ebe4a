/*
 * Runs the server announcements plug-in inside the real periodic task loop and checks that its
 * messages appear in turn, in the player's language. Because the loop runs in the background, the
 * test polls the player's message view with WaitForAsync rather than calling the plug-in itself.
 */
namespace RENVOLOR.Tests.GameLogicFeatures;

using System.Globalization;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Tests.GameLogic;

public class ServerAnnouncementsTests
{
    [Fact]
    public async Task ThePeriodicTaskLoopShowsTheMessagesInTurnInThePlayersLanguage()
    {
        var context = new GameLogicTestContext();
        context.PlugInManager.RegisterPlugIn<IPeriodicTaskPlugIn, ServerAnnouncementsPlugIn>();
        context.PlugInManager.ActivatePlugIn(typeof(ServerAnnouncementsPlugIn).GUID);
        var plugIn = context.PlugInManager.GetActivePlugInsOf<ServerAnnouncementsPlugIn>().Single();
        plugIn.Configuration = new ServerAnnouncementsConfiguration
        {
            Messages = [new() { TextEn = "Welcome", TextVi = "Chào mừng" }, new() { TextEn = "Vote", TextVi = "Bình chọn" }],
        };
        var (player, view) = await context.CreatePlayerAsync("player");
        // The Vietnamese culture makes the plug-in pick the TextVi texts.
        player.Culture = CultureInfo.GetCultureInfo("vi");

        await WaitForAsync(() => view.Messages.Count >= 1);
        // The second message is awaited only after ForceStart, once the first has arrived.
        plugIn.ForceStart();
        await WaitForAsync(() => view.Messages.Count >= 2);

        Assert.Equal(["Chào mừng", "Bình chọn"], view.Messages);
        context.GameContext.Dispose();
    }

    private static async Task WaitForAsync(Func<bool> condition)
    {
        // Polls up to 100 times at 100 ms, about ten seconds at most. When time runs out it
        // returns without failing and leaves the assertions to report the missing messages.
        for (var i = 0; i < 100 && !condition(); i++)
        {
            await Task.Delay(100);
        }
    }
}
