/*
 * Checks chat commands from the message to its plug-in: a game master clears the player killer
 * status of another character, wrong arguments bring the usage text, a player's own clear is
 * refused for lack of money, and a game master sets another character's money. Each test registers
 * only the command plug-in it needs and reads the messages sent to the player who typed the
 * command.
 */
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlayerActions;
using RENVOLOR.GameLogic.PlugIns.ChatCommands;

namespace RENVOLOR.Tests.GameLogic;

public class ChatCommandTests
{
    [Fact]
    public async Task CommandReachesItsPlugInWithTheParsedArgument()
    {
        var context = new GameLogicTestContext();
        context.PlugInManager.RegisterPlugIn<IChatCommandPlugIn, PkClearChatCommandPlugIn>();
        var (gameMaster, messages) = await context.CreatePlayerAsync("Master", CharacterStatus.GameMaster);
        var (killer, _) = await context.CreatePlayerAsync("Killer");
        // The target starts as a second stage player killer with 7 kills; both must be reset to
        // Normal and 0.
        killer.SelectedCharacter!.State = HeroState.PlayerKiller2ndStage;
        killer.SelectedCharacter.PlayerKillCount = 7;

        await new ChatMessageAction().ChatMessageAsync(gameMaster, "/pkclear Killer");

        Assert.Equal(HeroState.Normal, killer.SelectedCharacter.State);
        Assert.Equal(0, killer.SelectedCharacter.PlayerKillCount);
        // The confirmation goes to the game master who typed the command; that is the only message
        // sent.
        Assert.Equal(["The player killer status of Killer was cleared."], messages.Messages);
    }

    [Fact]
    public async Task WrongArgumentsGiveTheUsage()
    {
        var context = new GameLogicTestContext();
        context.PlugInManager.RegisterPlugIn<IChatCommandPlugIn, PkClearChatCommandPlugIn>();
        var (gameMaster, messages) = await context.CreatePlayerAsync("Master", CharacterStatus.GameMaster);

        // Two names are more than the command takes, so the last message must be its usage text.
        await new ChatMessageAction().ChatMessageAsync(gameMaster, "/pkclear Killer Other");

        Assert.Equal("/pkclear [char]", messages.Messages.Last());
    }

    [Fact]
    public async Task OwnClearIsRefusedWithoutEnoughMoney()
    {
        var context = new GameLogicTestContext();
        context.PlugInManager.RegisterPlugIn<IChatCommandPlugIn, PkClearChatCommandPlugIn>();
        var (killer, messages) = await context.CreatePlayerAsync("Killer");
        killer.SelectedCharacter!.State = HeroState.PlayerKiller1stStage;
        killer.SelectedCharacter.PlayerKillCount = 2;

        // Without a name the command applies to the one who typed it, which costs money; the
        // created player does not have enough, so the state stays first stage.
        await new ChatMessageAction().ChatMessageAsync(killer, "/pkclear");

        Assert.Equal(HeroState.PlayerKiller1stStage, killer.SelectedCharacter.State);
        Assert.Equal(["You don't have enough money."], messages.Messages);
    }

    [Fact]
    public async Task SetMoneyCommandSetsTheMoneyOfTheNamedCharacter()
    {
        var context = new GameLogicTestContext();
        context.PlugInManager.RegisterPlugIn<IChatCommandPlugIn, SetMoneyChatCommandPlugIn>();
        // The inventory money limit is set to two billion, so setting 5000 stays under it.
        context.GameContext.Configuration.MaximumInventoryMoney = 2_000_000_000;
        var (gameMaster, messages) = await context.CreatePlayerAsync("Master", CharacterStatus.GameMaster);
        var (someone, _) = await context.CreatePlayerAsync("Someone");

        // The amount comes first and the character name second.
        await new ChatMessageAction().ChatMessageAsync(gameMaster, "/setmoney 5000 Someone");

        Assert.Equal(5000, someone.Money);
        Assert.Equal(["The money of Someone was set to 5000 zen."], messages.Messages);
    }
}
