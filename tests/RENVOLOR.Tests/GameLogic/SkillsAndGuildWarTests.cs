using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.GameLogic.PlayerActions.Skills;
using RENVOLOR.GameLogic.PlugIns;
using RENVOLOR.Interfaces;
using BasicModel = RENVOLOR.Persistence.BasicModel;

namespace RENVOLOR.Tests.GameLogic;

public class SkillsAndGuildWarTests
{
    [Fact]
    public async Task PartyHealingHealsTheTargetAndLessEachFurtherPartyMember()
    {
        var context = new GameLogicTestContext();
        context.GameContext.Configuration.MaximumPartySize = 5;
        var skill = CreateSkill(426, Stats.CurrentHealth, 100);
        skill.MasterDefinition = new BasicModel.MasterSkillDefinition { ValueFormula = "level * 10" };
        var caster = await CreatePlayerOnMapAsync(context, "Caster", skill, level: 2);
        var patient = await CreatePlayerOnMapAsync(context, "Patient");
        var member = await CreatePlayerOnMapAsync(context, "Member");
        var party = context.GameContext.PartyManager.CreateParty();
        await party.AddAsync(patient);
        await party.AddAsync(member);

        await new PartyHealingSkillPlugIn().PerformSkillAsync(caster, patient, 426);

        // The master value 2 * 10 raises the heal of 100 by 20 %; the next member gets 80 % of it.
        Assert.Equal(10 + 120, patient.Attributes![Stats.CurrentHealth], 3);
        Assert.Equal(10 + 96, member.Attributes![Stats.CurrentHealth], 3);
    }

    [Fact]
    public async Task SoulBarrierAppliesItsEffectWithTheManaTollToTheTarget()
    {
        var context = new GameLogicTestContext();
        var skill = CreateSkill(403, Stats.DamageReceiveDecrement, 0.5f);
        var caster = await CreatePlayerOnMapAsync(context, "Caster", skill, level: 10);
        caster.Attributes![Stats.MaximumMana] = 2000;
        var target = await CreatePlayerOnMapAsync(context, "Target");

        await new SoulBarrierStrengSkillAction().PerformSkillAsync(caster, target, 403);

        Assert.True(target.MagicEffectList.ContainsEffect(skill.MagicEffectDef!.Number));
        Assert.Equal(20, target.Attributes![Stats.SoulBarrierManaTollPerHit], 3);
    }

    [Fact]
    public async Task GuildWarKillOfTheOtherMasterScoresTwoForTheKillersTeam()
    {
        var context = new GameLogicTestContext();
        context.PlugInManager.RegisterPlugIn<IAttackableGotKilledPlugIn, GuildWarKillScorePlugIn>();
        var (killer, _) = await context.CreatePlayerAsync("Killer");
        var (master, _) = await context.CreatePlayerAsync("Master");
        var score = new GuildWarScore();
        killer.GuildWarContext = new GuildWarContext(GuildWarTeam.Two, score);
        master.GuildWarContext = new GuildWarContext(GuildWarTeam.One, score);
        master.GuildStatus = new GuildMemberStatus(1, GuildPosition.GuildMaster);

        await context.PlugInManager.GetPlugInPoint<IAttackableGotKilledPlugIn>()!.AttackableGotKilledAsync(master, killer);
        await context.PlugInManager.GetPlugInPoint<IAttackableGotKilledPlugIn>()!.AttackableGotKilledAsync(killer, killer);

        Assert.Equal((0, 2), (score.FirstGuildScore, score.SecondGuildScore));
    }

    [Fact]
    public async Task PickedUpItemsStackOnlyUpToTheConfiguredStackLimit()
    {
        var context = new GameLogicTestContext();
        context.GameContext.Configuration.Maps.Add(new BasicModel.GameMapDefinition { Number = 1 });
        var map = (await context.GameContext.GetMapAsync(1))!;
        var (player, _) = await context.CreatePlayerAsync("Picker");
        var jewel = new BasicModel.ItemDefinition { Width = 1, Height = 1, Durability = 1 };
        var stack = new BasicModel.Item { Id = Guid.NewGuid(), Definition = jewel, Durability = 2 };
        await player.Inventory!.AddItemAsync(stack);
        ItemExtensions.StackLimit = item => item.Definition == jewel ? 3 : null;
        try
        {
            var first = new DroppedItem(new BasicModel.Item { Id = Guid.NewGuid(), Definition = jewel, Durability = 1 }, default, map, null, expires: false);
            var second = new DroppedItem(new BasicModel.Item { Id = Guid.NewGuid(), Definition = jewel, Durability = 1 }, default, map, null, expires: false);

            Assert.Same(stack, await first.TryPickUpByAsync(player));
            Assert.NotSame(stack, await second.TryPickUpByAsync(player));
            Assert.Equal(3, stack.Durability);
            Assert.Equal(2, player.Inventory.Items.Count());
        }
        finally
        {
            ItemExtensions.StackLimit = null;
        }
    }

    private static BasicModel.Skill CreateSkill(short number, RENVOLOR.AttributeSystem.AttributeDefinition target, float value)
    {
        var effect = new BasicModel.MagicEffectDefinition { Number = (short)(number + 1000) };
        effect.PowerUpDefinitions.Add(new BasicModel.PowerUpDefinition
        {
            TargetAttribute = target,
            Boost = new BasicModel.PowerUpDefinitionValue { ConstantValue = { Value = value } },
        });
        return new BasicModel.Skill { Number = number, Range = 3, MagicEffectDef = effect };
    }

    private static async Task<Player> CreatePlayerOnMapAsync(GameLogicTestContext context, string name, Skill? skill = null, int level = 0)
    {
        var configuration = context.GameContext.Configuration;
        if (!configuration.Maps.Any())
        {
            configuration.Maps.Add(new BasicModel.GameMapDefinition { Number = 1 });
        }

        var (player, _) = await context.CreatePlayerAsync(name);
        player.Attributes![Stats.MaximumHealth] = 1000;
        player.Attributes[Stats.CurrentHealth] = 10;
        if (skill is not null)
        {
            player.SelectedCharacter!.LearnedSkills.Add(new BasicModel.SkillEntry { Skill = skill, Level = level });
        }

        await player.WarpToAsync(new BasicModel.ExitGate { Map = configuration.Maps.First(), X1 = 10, X2 = 10, Y1 = 10, Y2 = 10 });
        return player;
    }
}
