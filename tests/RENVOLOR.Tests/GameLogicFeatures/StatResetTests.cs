/*
 * Tests the /resetstats chat command. With enough zen it returns the points spent on strength and
 * charges the configured price; without enough, it refuses and changes nothing.
 * CreatePlayerInTownAsync builds each setup: it registers the command and the stat reset feature
 * and requires level 10 and 1000 zen. It also gives the player a strength stat with base value 20
 * raised to 50 and places them in the world on a town map.
 */
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;
using RENVOLOR.GameLogic.Resets;
using RENVOLOR.Tests.GameLogic;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.GameLogicFeatures;

public class StatResetTests
{
    [Fact]
    public async Task ResetStatsGivesTheSpentPointsBackForTheZen()
    {
        // 1500 zen covers the 1000 price with 500 to spare.
        var (player, messages) = await CreatePlayerInTownAsync(money: 1500);

        await new ChatMessageAction().ChatMessageAsync(player, "/resetstats");

        // Strength goes back to its base of 20, the 30 spent points join the 5 free ones for 35,
        // and 1500 − 1000 leaves 500 zen.
        Assert.Equal((20f, 35, 500), (player.Attributes![Stats.BaseStrength], player.SelectedCharacter!.LevelUpPoints, player.Money));
        Assert.Equal(["Stats reset successfully."], messages.Messages);
    }

    [Fact]
    public async Task ResetStatsIsRefusedWithoutEnoughZen()
    {
        var (player, messages) = await CreatePlayerInTownAsync(money: 999);

        await new ChatMessageAction().ChatMessageAsync(player, "/resetstats");

        // 999 is one below the 1000 price, so strength, points and zen all stay as they were.
        Assert.Equal((50f, 5, 999), (player.Attributes![Stats.BaseStrength], player.SelectedCharacter!.LevelUpPoints, player.Money));
        Assert.Equal(["Not enough money for stat reset."], messages.Messages);
    }

    private static async Task<(Player Player, GameLogicTestContext.MessageView Messages)> CreatePlayerInTownAsync(int money)
    {
        var context = new GameLogicTestContext();
        context.PlugInManager.RegisterPlugIn<IChatCommandPlugIn, StatResetChatCommandPlugIn>();
        context.PlugInManager.RegisterPlugIn<IFeaturePlugIn, StatResetFeaturePlugIn>();
        context.PlugInManager.ActivatePlugIn(typeof(StatResetFeaturePlugIn).GUID);
        context.PlugInManager.GetActivePlugInsOf<StatResetFeaturePlugIn>().Single().Configuration = new StatResetConfiguration { RequiredLevel = 10, RequiredZen = 1000 };
        // Map 0 gets a terrain array of 256 × 256 + 3 bytes, each set to 1.
        var town = new BasicModel.GameMapDefinition { Number = 0, TerrainData = Enumerable.Repeat((byte)1, 3 + (256 * 256)).ToArray() };
        context.GameContext.Configuration.Maps.Add(town);
        var characterClass = new BasicModel.CharacterClass();
        // The base value of 20 is where strength returns to after a reset, and only
        // player-increasable stats count.
        characterClass.StatAttributes.Add(new BasicModel.StatAttributeDefinition { Attribute = Stats.BaseStrength, BaseValue = 20, IncreasableByPlayer = true });
        var (player, messages) = await context.CreatePlayerAsync("anna");
        var character = player.SelectedCharacter!;
        character.CharacterClass = characterClass;
        character.LevelUpPoints = 5;
        character.Inventory!.Money = money;
        player.Attributes![Stats.BaseStrength] = 50;
        // Level 10 exactly meets the required level of 10.
        player.Attributes[Stats.Level] = 10;
        // The player state is stepped through each stage in order up to EnteredWorld before the
        // warp.
        foreach (var state in new[] { PlayerState.LoginScreen, PlayerState.Authenticated, PlayerState.CharacterSelection, PlayerState.EnteredWorld })
        {
            await player.PlayerState.TryAdvanceToAsync(state);
        }

        // A one-point gate at 100,100 puts the player at a fixed spot on the town map.
        await player.WarpToAsync(new BasicModel.ExitGate { Map = town, X1 = 100, X2 = 100, Y1 = 100, Y2 = 100 });
        return (player, messages);
    }
}
