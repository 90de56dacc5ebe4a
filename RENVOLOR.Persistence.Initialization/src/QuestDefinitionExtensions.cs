using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.DataModel.Configuration.Quests;
using RENVOLOR.DataModel.Entities;

namespace RENVOLOR.Persistence.Initialization;

/// <summary>
/// Adds requirements and rewards to a quest definition; each method returns the quest, so the calls can be chained.
/// </summary>
internal static class QuestDefinitionExtensions
{
    /// <summary>
    /// Adds an experience reward.
    /// </summary>
    /// <param name="quest">The quest.</param>
    /// <param name="experience">The experience.</param>
    /// <param name="context">The context which creates the reward.</param>
    /// <returns>The quest.</returns>
    public static QuestDefinition WithExperienceReward(this QuestDefinition quest, int experience, IContext context)
    {
        quest.AddReward(QuestRewardType.Experience, experience, context);
        return quest;
    }

    /// <summary>
    /// Adds a zen reward.
    /// </summary>
    /// <param name="quest">The quest.</param>
    /// <param name="money">The amount of zen.</param>
    /// <param name="context">The context which creates the reward.</param>
    /// <returns>The quest.</returns>
    public static QuestDefinition WithMoneyReward(this QuestDefinition quest, int money, IContext context)
    {
        quest.AddReward(QuestRewardType.Zen, money, context);
        return quest;
    }

    /// <summary>
    /// Adds an item reward.
    /// </summary>
    /// <param name="quest">The quest.</param>
    /// <param name="group">The item group.</param>
    /// <param name="number">The item number.</param>
    /// <param name="context">The context which creates the reward and its item.</param>
    /// <param name="gameConfiguration">The game configuration which holds the item definition.</param>
    /// <param name="level">The item level.</param>
    /// <param name="optionLevel">The level of the item's normal option; 0 for none.</param>
    /// <param name="luck">Whether the item has luck.</param>
    /// <param name="skill">Whether the item has its skill.</param>
    /// <param name="amount">The number of items.</param>
    /// <returns>The quest.</returns>
    public static QuestDefinition WithItemReward(this QuestDefinition quest, byte group, short number, IContext context, GameConfiguration gameConfiguration, byte level = 0, byte optionLevel = 0, bool luck = false, bool skill = false, int amount = 1)
    {
        var definition = gameConfiguration.Items.First(item => item.Group == group && item.Number == number);
        var item = context.CreateNew<Item>();
        item.Definition = definition;
        item.Level = level;
        item.Durability = definition.Durability;
        item.HasSkill = skill;
        if (luck)
        {
            item.AddOption(context, definition, ItemOptionTypes.Luck, 1);
        }

        if (optionLevel > 0)
        {
            item.AddOption(context, definition, ItemOptionTypes.Option, optionLevel);
        }

        quest.AddReward(QuestRewardType.Item, amount, context).ItemReward = item;
        return quest;
    }

    /// <summary>
    /// Adds the requirement to hand in items.
    /// </summary>
    /// <param name="quest">The quest.</param>
    /// <param name="group">The item group.</param>
    /// <param name="number">The item number.</param>
    /// <param name="context">The context which creates the requirement.</param>
    /// <param name="gameConfiguration">The game configuration which holds the item definition.</param>
    /// <param name="amount">The number of items.</param>
    /// <returns>The quest.</returns>
    public static QuestDefinition WithItemRequirement(this QuestDefinition quest, byte group, short number, IContext context, GameConfiguration gameConfiguration, int amount = 1)
    {
        var requirement = context.CreateNew<QuestItemRequirement>();
        requirement.Item = gameConfiguration.Items.First(item => item.Group == group && item.Number == number);
        requirement.MinimumNumber = amount;
        quest.RequiredItems.Add(requirement);
        return quest;
    }

    /// <summary>
    /// Adds the requirement to kill monsters.
    /// </summary>
    /// <param name="quest">The quest.</param>
    /// <param name="amount">The number of monsters to kill.</param>
    /// <param name="monsterNumber">The number of the monster definition.</param>
    /// <param name="context">The context which creates the requirement.</param>
    /// <param name="gameConfiguration">The game configuration which holds the monster definition.</param>
    /// <returns>The quest.</returns>
    public static QuestDefinition WithMonsterKillRequirement(this QuestDefinition quest, int amount, short monsterNumber, IContext context, GameConfiguration gameConfiguration)
    {
        var requirement = context.CreateNew<QuestMonsterKillRequirement>();
        requirement.Monster = gameConfiguration.Monsters.First(monster => monster.Number == monsterNumber);
        requirement.MinimumNumber = amount;
        quest.RequiredMonsterKills.Add(requirement);
        return quest;
    }

    private static QuestReward AddReward(this QuestDefinition quest, QuestRewardType rewardType, int value, IContext context)
    {
        var reward = context.CreateNew<QuestReward>();
        reward.RewardType = rewardType;
        reward.Value = value;
        quest.Rewards.Add(reward);
        return reward;
    }

    private static void AddOption(this Item item, IContext context, ItemDefinition definition, ItemOptionType optionType, int level)
    {
        var link = context.CreateNew<ItemOptionLink>();
        link.ItemOption = definition.PossibleItemOptions.SelectMany(o => o.PossibleOptions).First(o => o.OptionType == optionType);
        link.Level = level;
        item.ItemOptions.Add(link);
    }
}
