/*
 * Tests what a player's death costs and what a kill earns: experience loss, an inventory money
 * loss that spares the vault, and the hero state and kill count of a killer. Each test drops a
 * player with 10 current health using one hit of 20, then checks the outcome on the victim or the
 * killer.
 */
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlugIns;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.GameLogic;

public class DeathPenaltyTests
{
    [Fact]
    public async Task PlayerWhoDiesLosesTheConfiguredShareOfTheLevelsExperience()
    {
        var context = new GameLogicTestContext();
        // With "level * 1000", each level spans 1000 experience, so 2 % of it is 20: 200,500 − 20
        // = 200,480.
        context.GameContext.Configuration.ExperienceFormula = "level * 1000";
        context.GameContext.Configuration.MaximumLevel = 400;
        context.PlugInManager.RegisterPlugIn<IAttackableGotKilledPlugIn, PlayerLosesExperienceAfterDeathPlugIn>();
        var (victim, _) = await context.CreatePlayerAsync("Victim");
        var (killer, _) = await context.CreatePlayerAsync("Killer");
        victim.Attributes![Stats.Level] = 200;
        victim.Attributes[Stats.CurrentHealth] = 10;
        victim.SelectedCharacter!.Experience = 200_500;

        await victim.ApplyHitAsync(killer, new HitInfo(20, 0, null), context.PlugInManager);

        // From level 150 on the loss is 2 % of the level's 1000 experience.
        Assert.Equal(200_480, victim.SelectedCharacter.Experience);
    }

    [Fact]
    public async Task PlayerWhoDiesLosesInventoryZenButNotVaultZenByDefault()
    {
        var context = new GameLogicTestContext();
        context.PlugInManager.RegisterPlugIn<IAttackableGotKilledPlugIn, PlayerLosesMoneyAfterDeathPlugIn>();
        var (victim, _) = await context.CreatePlayerAsync("Victim");
        var (killer, _) = await context.CreatePlayerAsync("Killer");
        // The vault holds 5000 and the inventory 10,000. The test expects 300 to be taken from the
        // inventory only, leaving 9700.
        victim.Account!.Vault = new BasicModel.ItemStorage { Money = 5000 };
        victim.SelectedCharacter!.Inventory!.Money = 10_000;
        victim.Attributes![Stats.Level] = 220;
        victim.Attributes[Stats.CurrentHealth] = 10;

        await victim.ApplyHitAsync(killer, new HitInfo(20, 0, null), context.PlugInManager);

        Assert.Equal(9700, victim.SelectedCharacter.Inventory.Money);
        Assert.Equal(5000, victim.Account.Vault.Money);
    }

    [Fact]
    public async Task PlayerWhoKillsAnotherBecomesAnOutlawButNotForKillingAPlayerKiller()
    {
        var context = new GameLogicTestContext();
        var (killer, _) = await context.CreatePlayerAsync("Killer");
        // Two kills in a row move the killer first to Warning, then to PlayerKiller1stStage; the
        // state is checked after each kill.
        foreach (var expected in new[] { RENVOLOR.DataModel.Entities.HeroState.Warning, RENVOLOR.DataModel.Entities.HeroState.PlayerKiller1stStage })
        {
            // Each victim gets a distinct name built from the expected state.
            var (victim, _) = await context.CreatePlayerAsync("Victim" + expected);
            victim.Attributes![Stats.CurrentHealth] = 10;
            await victim.ApplyHitAsync(killer, new HitInfo(20, 0, null), context.PlugInManager);
            Assert.Equal(expected, killer.SelectedCharacter!.State);
        }

        var (hunter, _) = await context.CreatePlayerAsync("Hunter");
        killer.Attributes![Stats.CurrentHealth] = 10;
        // The hunter kills the killer, who is now a player killer. The hunter's kill count stays
        // 0, while the killer keeps the 2 kills from before.
        await killer.ApplyHitAsync(hunter, new HitInfo(20, 0, null), context.PlugInManager);

        Assert.Equal((2, 0), (killer.SelectedCharacter!.PlayerKillCount, hunter.SelectedCharacter!.PlayerKillCount));
    }
}
