/*
 * Seeds quest definitions for one quest-giving monster and brings the experience and zen rewards
 * of an existing quest group into line with a fixed table. Apply looks up monster 257 in the
 * configuration and then runs three steps in order: episode 1 quests, which are class-bound, then
 * episode 2 quests, which have no class, then the reward sync for group 19. EnsureQuest is the
 * single place where quests are created. It returns null when a quest with the same group, number
 * and class already hangs on the giver, and every caller chains its requirement and reward helpers
 * through ?., so a rerun neither duplicates quests nor stacks rewards on them. ApplyAsync from the
 * update base runs the same synchronous Apply, which, being internal and static, can also be
 * called directly with a context.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Quests;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.Initialization.CharacterClasses;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;
using RENVOLOR.PlugIns;
using Microsoft.Extensions.Logging;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Adds the episode 1 and 2 quests to the quest giver and synchronizes the experience and zen rewards
/// of the episode 19 quests with the configured values, adding missing rewards and removing those set to zero.
/// </summary>
[PlugIn]
[Display(
    Name = nameof(PlugInResources.EpisodeQuestsUpdatePlugIn_Name),
    Description = nameof(PlugInResources.EpisodeQuestsUpdatePlugIn_Description),
    ResourceType = typeof(PlugInResources))]
[Guid("D1E9B4C7-6E2A-48F5-9B3C-7A1E5F204D88")]
public class EpisodeQuestsUpdatePlugIn : UpdatePlugInBase
{
    /// <summary>
    /// Monster number used to find the quest giver in GameConfiguration.Monsters; every quest
    /// created or synchronized here belongs to that monster.
    /// </summary>
    private const short ShadowPhantomSoldierNumber = 257;
    /// <summary>
    /// Group values are compared with QuestDefinition.Group, both when checking for existing quests
    /// and when selecting the quests to synchronize.
    /// </summary>
    private const short Episode1Group = 1;
    private const short Episode2Group = 2;
    private const short Episode19Group = 19;

    /// <summary>
    /// The starter classes which get their own class-bound copy of each common episode 1 quest.
    /// </summary>
    private static readonly CharacterClassNumber[] StarterClasses =
    {
        CharacterClassNumber.DarkKnight,
        CharacterClassNumber.DarkWizard,
        CharacterClassNumber.FairyElf,
        CharacterClassNumber.Summoner
    };

    /// <summary>
    /// Target experience and zen rewards of the episode 19 quests, by quest number.
    /// A value of zero removes the corresponding reward.
    /// </summary>
    private static readonly IReadOnlyDictionary<short, (int Experience, int Zen)> Ep19Rewards
        = new Dictionary<short, (int, int)>
        {
            // Each entry maps a group 19 quest number to its target experience and zen. For
            // example, quest 7 maps to (90000, 200000), so its experience reward is set to 90000
            // and its zen reward is set to, or added as, 200000. Quest 5 maps to (70000, 0), so
            // any zen reward it has is removed. Numbers without a key, such as 45 to 49 and 90 to
            // 94, are skipped entirely.
            [5] = (70000, 0), [6] = (80000, 0), [7] = (90000, 200000),
            [8] = (100000, 0), [9] = (110000, 0), [10] = (120000, 0),
            [11] = (60000, 0), [12] = (50000, 0), [13] = (50000, 0),
            [14] = (60000, 0), [15] = (70000, 0), [16] = (80000, 0),
            [17] = (90000, 0), [18] = (100000, 0), [19] = (110000, 0),
            [20] = (120000, 0), [21] = (90000, 0), [22] = (100000, 0),
            [23] = (110000, 0), [24] = (120000, 0), [25] = (50000, 0),
            [26] = (60000, 0), [27] = (70000, 0), [28] = (80000, 0),
            [29] = (120000, 100000), [30] = (110000, 200000),
            [31] = (100000, 200000), [32] = (90000, 0), [33] = (80000, 0),
            [34] = (70000, 0), [35] = (60000, 0), [36] = (50000, 0),
            [37] = (110000, 100000), [38] = (120000, 200000),
            [39] = (50000, 200000), [40] = (60000, 0), [41] = (70000, 0),
            [42] = (80000, 0), [43] = (90000, 0), [44] = (100000, 0),
            [50] = (70000, 200000), [51] = (80000, 100000), [52] = (90000, 0),
            [53] = (100000, 0), [54] = (110000, 0), [55] = (120000, 0),
            [56] = (130000, 0), [57] = (140000, 0), [58] = (110000, 200000),
            [59] = (120000, 0), [60] = (130000, 0), [61] = (140000, 0),
            [62] = (70000, 0), [63] = (80000, 0), [64] = (90000, 0),
            [65] = (100000, 0), [66] = (140000, 0), [67] = (130000, 0),
            [68] = (120000, 0), [69] = (110000, 0), [70] = (100000, 0),
            [71] = (90000, 0), [72] = (80000, 0), [73] = (70000, 0),
            [74] = (90000, 200000), [75] = (100000, 0), [76] = (110000, 0),
            [77] = (120000, 0), [78] = (130000, 0), [79] = (140000, 0),
            [80] = (70000, 0), [81] = (80000, 0), [82] = (130000, 100000),
            [83] = (140000, 0), [84] = (70000, 0), [85] = (80000, 0),
            [86] = (90000, 0), [87] = (100000, 0), [88] = (110000, 0),
            [89] = (120000, 0), [95] = (90000, 0), [96] = (100000, 0),
            [97] = (110000, 0), [98] = (120000, 0), [99] = (130000, 0),
            [100] = (140000, 0), [101] = (150000, 200000), [102] = (160000, 0),
            [103] = (110000, 0), [104] = (120000, 0), [105] = (130000, 0),
            [106] = (140000, 0), [107] = (150000, 0), [108] = (160000, 0),
            [109] = (90000, 0), [110] = (100000, 0), [111] = (160000, 0),
            [112] = (150000, 0), [113] = (140000, 0), [114] = (130000, 0),
            [115] = (120000, 0), [116] = (110000, 0), [117] = (100000, 0),
            [118] = (90000, 0), [119] = (100000, 0), [120] = (110000, 0),
            [121] = (120000, 0), [122] = (130000, 0), [123] = (140000, 0),
            [124] = (150000, 0), [125] = (160000, 0), [126] = (90000, 0),
            [127] = (140000, 200000), [128] = (150000, 0), [129] = (160000, 0),
            [130] = (90000, 0), [131] = (100000, 0), [132] = (110000, 0),
            [133] = (120000, 0), [134] = (130000, 0)
        };

    public override string Name => PlugInResources.EpisodeQuestsUpdatePlugIn_Name;
    public override string Description => PlugInResources.EpisodeQuestsUpdatePlugIn_Description;
    /// <summary>
    /// Ties this update to the data initialization identified by DataInitialization.Id.
    /// </summary>
    public override string DataInitializationKey => DataInitialization.Id;
    /// <summary>
    /// Reports the update as mandatory to the update infrastructure.
    /// </summary>
    public override bool IsMandatory => true;
    /// <summary>
    /// DateTimeKind.Utc keeps the timestamp independent of the host's local time zone.
    /// </summary>
    public override DateTime CreatedAt => new(2026, 11, 26, 11, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Applies the episode quest catalog to the configured quest giver.
    /// </summary>
    /// <param name="context">Data context used for create/save operations.</param>
    /// <param name="gameConfiguration">Configuration being initialized or updated.</param>
    internal static void Apply(IContext context, GameConfiguration gameConfiguration)
    {
        // FirstOrDefault returns null when no monster with this number is configured.
        var questGiver = gameConfiguration.Monsters.FirstOrDefault(m => m.Number == ShadowPhantomSoldierNumber);
        // Without the giver nothing is created or changed, so the update is a no-op on
        // configurations lacking that monster.
        if (questGiver is null) return;

        // Episodes are added before the sync. The sync filters on group 19 only, so it never
        // touches these new quests and never creates group 19 quests itself.
        AddEpisode1Quests(context, gameConfiguration, questGiver);
        AddEpisode2Quests(context, gameConfiguration, questGiver);
        // Changes are made to tracked objects through the context; this method does not save them.
        SynchronizeEpisode19Rewards(context, questGiver);
    }

    /// <summary>Executes the shared quest catalog update flow.</summary>
    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // All work is synchronous, so an already completed ValueTask is returned afterwards.
        Apply(context, gameConfiguration);
        return ValueTask.CompletedTask;
    }

    /// <summary>
    /// Creates the episode 1 catalog. The loop creates a class-bound copy of each common quest for
    /// every starter class, and the statements after it create hunt and equipment quests whose
    /// number differs per class.
    /// </summary>
    private static void AddEpisode1Quests(IContext context, GameConfiguration gameConfiguration, MonsterDefinition questGiver)
    {
        // The duplicate check in EnsureQuest includes the class, so the same group and number can
        // be created once per starter class without the second pass being rejected.
        foreach (var starterClass in StarterClasses)
        {
            // Arguments follow EnsureQuest's order: group 1, starting number 3, quest number 4,
            // refuse number 2, levels 1 to 80, the current class, and not repeatable.
            var firstSteps = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.FirstStepsGift), Episode1Group, 3, 4, 2, 1, 80, starterClass, false);
            // The ?. means rewards are only attached to a quest created in this run. An existing
            // quest returns null and keeps whatever rewards it already has.
            firstSteps?
                .WithItemReward(13, 20, context, gameConfiguration, 1)
                .WithItemReward(13, 20, context, gameConfiguration, 2);

            // requiresClientAction is passed by name and is stored in
            // QuestDefinition.RequiresClientAction; the other tutorial-style quest below sets it
            // the same way.
            var characterWindow = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.CharacterWindowTutorial), Episode1Group, 5, 9, 2, 1, 80, starterClass, false, requiresClientAction: true);
            characterWindow?.WithExperienceReward(50, context);

            var inventory = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.InventoryTutorial), Episode1Group, 10, 15, 2, 1, 80, starterClass, false, requiresClientAction: true);
            inventory?.WithExperienceReward(50, context)
                .WithMoneyReward(500, context);

            // This quest is repeatable and requires 5 items of group 14, number 0 before paying
            // 100 experience and 1000 zen. When EnsureQuest returns null, the whole chain,
            // requirement included, is skipped.
            var potions = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.PreparePotions), Episode1Group, 17, 20, 18, 1, 80, starterClass, repeatable: true)?
                .WithItemRequirement(14, 0, context, gameConfiguration, amount: 5)
                .WithExperienceReward(100, context)
                .WithMoneyReward(1000, context);

            var townPortal = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.PrepareTownPortal), Episode1Group, 28, 29, 32, 1, 80, starterClass, repeatable: true)?
                .WithItemRequirement(14, 10, context, gameConfiguration, amount: 1)
                .WithExperienceReward(200, context)
                .WithMoneyReward(3000, context);

            var blessing = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.ReceiveElfBlessing), Episode1Group, 30, 31, 32, 1, 80, starterClass, false)?
                .WithExperienceReward(100, context);

            // This is the only quest in the loop with a minimum level of 25 instead of 1.
            var mountTrial = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.MountUniriaTrial), Episode1Group, 60, 62, 61, 25, 80, starterClass, false)?
                .WithItemReward(13, 2, context, gameConfiguration, 0);

            var manaPotion = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.ManaPotionMilestone), Episode1Group, 66, 67, 68, 1, 80, starterClass, false)?
                .WithItemReward(14, 3, context, gameConfiguration, amount: 5);

            var largeManaPotion = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.LargeManaPotionMilestone), Episode1Group, 70, 71, 72, 1, 80, starterClass, false)?
                .WithItemReward(14, 6, context, gameConfiguration, amount: 5);

            var guardianAngel = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.GuardianAngelMilestone), Episode1Group, 73, 74, 75, 1, 80, starterClass, false)?
                .WithItemReward(13, 0, context, gameConfiguration);

            var zenBlessing = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.BlessingZenMilestone), Episode1Group, 76, 77, 78, 1, 80, starterClass, false)?
                .WithMoneyReward(30000, context);

            var adventureExperience = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.AdventureExperienceMilestone), Episode1Group, 79, 80, 81, 1, 80, starterClass, false)?
                .WithExperienceReward(3000, context);

            var veteranZen = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.VeteranZenMilestone), Episode1Group, 82, 83, 84, 1, 80, starterClass, false)?
                .WithMoneyReward(10000, context);

            // Uses distinct starting, number and refuse values (85, 90, 89) but attaches the same
            // pair of item rewards as the first quest in the loop.
            var rings = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.JourneyRingsGift), Episode1Group, 85, 90, 89, 1, 80, starterClass, false)?
                .WithItemReward(13, 20, context, gameConfiguration, 1)
                .WithItemReward(13, 20, context, gameConfiguration, 2);
        }

        // The first-hunt variants share starting number 22 and refuse number 21 but use quest
        // numbers 23, 24 and 25 per class, and each variant names a different monster in its kill
        // requirement.
        var firstHunt = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.FirstHunt), Episode1Group, 22, 23, 21, 1, 80, CharacterClassNumber.FairyElf)?
            .WithMonsterKillRequirement(3, 27, context, gameConfiguration)
            .WithExperienceReward(250, context)
            .WithMoneyReward(1000, context);

        // The two classes in this array each get their own copy of quest number 24, because the
        // class is part of the duplicate check.
        foreach (var cooperationClass in new[] { CharacterClassNumber.DarkKnight, CharacterClassNumber.DarkWizard })
        {
            // Requires 3 kills of monster number 2, with the same rewards as the other first-hunt
            // variants.
            var cooperation = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.FirstHunt), Episode1Group, 22, 24, 21, 1, 80, cooperationClass)?
                .WithMonsterKillRequirement(3, 2, context, gameConfiguration)
                .WithExperienceReward(250, context)
                .WithMoneyReward(1000, context);
        }

        // Summoner variant with quest number 25, requiring 3 kills of monster number 418.
        var darkElf = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.FirstHunt), Episode1Group, 22, 25, 21, 1, 80, CharacterClassNumber.Summoner)?
            .WithMonsterKillRequirement(3, 418, context, gameConfiguration)
            .WithExperienceReward(250, context)
            .WithMoneyReward(1000, context);

        // The thirty-kill variants mirror the first-hunt pattern: starting number 32, refuse
        // number 36, and quest numbers 33, 34 and 35 by class.
        var thirtyHunt = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.ThirtyMonsterHunt), Episode1Group, 32, 33, 36, 1, 80, CharacterClassNumber.FairyElf)?
            .WithMonsterKillRequirement(30, 28, context, gameConfiguration)
            .WithExperienceReward(5000, context)
            .WithMoneyReward(3000, context);

        foreach (var cooperationClass in new[] { CharacterClassNumber.DarkKnight, CharacterClassNumber.DarkWizard })
        {
            var cooperation = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.ThirtyMonsterHunt), Episode1Group, 32, 34, 36, 1, 80, cooperationClass)?
                .WithMonsterKillRequirement(30, 1, context, gameConfiguration)
                .WithExperienceReward(5000, context)
                .WithMoneyReward(3000, context);
        }

        // Summoner variant requiring 30 kills of monster number 421.
        var thirtyDarkElf = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.ThirtyMonsterHunt), Episode1Group, 32, 35, 36, 1, 80, CharacterClassNumber.Summoner)?
            .WithMonsterKillRequirement(30, 421, context, gameConfiguration)
            .WithExperienceReward(5000, context)
            .WithMoneyReward(3000, context);

        // This and the next quest are both bound to FairyElf under group 1 with different numbers
        // (40 and 41), so the duplicate check lets both be created.
        var hardKnight = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.StarterEquipmentGift), Episode1Group, 39, 40, 48, 1, 80, CharacterClassNumber.FairyElf, false)?
            .WithItemReward(4, 8, context, gameConfiguration, 3, 0, false, true)
            .WithMoneyReward(5000, context);

        var wizard = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.StarterEquipmentGift), Episode1Group, 39, 41, 48, 1, 80, CharacterClassNumber.FairyElf, false)?
            .WithItemReward(12, 11, context, gameConfiguration);

        // The extra WithItemReward arguments are passed positionally in the same form as the quest
        // above.
        var elf = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.StarterEquipmentGift), Episode1Group, 36, 49, 50, 1, 80, CharacterClassNumber.DarkKnight, false)?
            .WithItemReward(1, 2, context, gameConfiguration, 3, 0, false, true);

        var wizardStaff = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.StarterEquipmentGift), Episode1Group, 36, 54, 55, 1, 80, CharacterClassNumber.DarkWizard, false)?
            .WithItemReward(15, 3, context, gameConfiguration)
            .WithMoneyReward(10000, context);

        var darkElfStaff = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.StarterEquipmentGift), Episode1Group, 36, 69, 55, 1, 80, CharacterClassNumber.Summoner, false)?
            .WithItemReward(15, 3, context, gameConfiguration)
            .WithMoneyReward(10000, context);
    }

    /// <summary>
    /// Creates episode 2 quests with no qualified class. EnsureQuest leaves QualifiedCharacter
    /// unset for these, and its duplicate check then matches only quests whose QualifiedCharacter
    /// is also null.
    /// </summary>
    private static void AddEpisode2Quests(IContext context, GameConfiguration gameConfiguration, MonsterDefinition questGiver)
    {
        // The two introduction quests share a name but differ in number and level band: 15 to 49
        // here, and 50 to 119 in the next one.
        var firstChaos = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.ChaosCastleIntroduction), Episode2Group, 1, 8, 2, 15, 49, null, false)?
            .WithItemReward(13, 29, context, gameConfiguration);

        var advancedChaos = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.ChaosCastleIntroduction), Episode2Group, 19, 26, 20, 50, 119, null, false)?
            .WithItemReward(13, 29, context, gameConfiguration);

        // The preparation quests each pair a repeatable monster kill requirement with bundles of
        // consumable item rewards. Their level bands follow on from one another: 15–49, 50–119,
        // 120–179, 180–239, 240–299 and 300–400.
        var chaosPreparation = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.ChaosCastle1Preparation), Episode2Group, 9, 11, 10, 15, 49, null, repeatable: true)?
            .WithMonsterKillRequirement(40, 12, context, gameConfiguration)
            .WithItemReward(14, 2, context, gameConfiguration, amount: 10)
            .WithItemReward(14, 5, context, gameConfiguration, amount: 10)
            .WithItemReward(14, 35, context, gameConfiguration, amount: 4);

        var chaosPreparation2 = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.ChaosCastle2Preparation), Episode2Group, 27, 29, 28, 50, 119, null, repeatable: true)?
            .WithMonsterKillRequirement(60, 13, context, gameConfiguration)
            .WithItemReward(14, 3, context, gameConfiguration, amount: 5)
            .WithItemReward(14, 6, context, gameConfiguration, amount: 5)
            .WithItemReward(14, 35, context, gameConfiguration, amount: 8);

        var chaosPreparation3 = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.ChaosCastle3Preparation), Episode2Group, 37, 39, 38, 120, 179, null, repeatable: true)?
            .WithMonsterKillRequirement(80, 10, context, gameConfiguration)
            .WithItemReward(14, 3, context, gameConfiguration, amount: 10)
            .WithItemReward(14, 6, context, gameConfiguration, amount: 10)
            .WithItemReward(14, 38, context, gameConfiguration, amount: 5);

        var chaosPreparation4 = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.ChaosCastle4Preparation), Episode2Group, 46, 48, 47, 180, 239, null, repeatable: true)?
            .WithMonsterKillRequirement(100, 37, context, gameConfiguration)
            .WithItemReward(14, 36, context, gameConfiguration, amount: 15)
            .WithItemReward(14, 39, context, gameConfiguration, amount: 5);

        var chaosPreparation5 = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.ChaosCastle5Preparation), Episode2Group, 55, 57, 56, 240, 299, null, repeatable: true)?
            .WithMonsterKillRequirement(100, 70, context, gameConfiguration)
            .WithItemReward(14, 37, context, gameConfiguration, amount: 10)
            .WithItemReward(14, 39, context, gameConfiguration, amount: 10);

        var chaosPreparation6 = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.ChaosCastle6Preparation), Episode2Group, 64, 66, 65, 300, 400, null, repeatable: true)?
            .WithMonsterKillRequirement(30, 59, context, gameConfiguration)
            .WithItemReward(14, 37, context, gameConfiguration, amount: 20)
            .WithItemReward(14, 40, context, gameConfiguration, amount: 10);

        // Passes 0 as the maximum level, which EnsureQuest stores unchanged in
        // MaximumCharacterLevel.
        var chaosPreparation7 = EnsureQuest(context, gameConfiguration, questGiver, LocalizedStringResourceExtensions.FromResource(() => Properties.QuestNames.ChaosCastle7Preparation), Episode2Group, 73, 75, 74, 400, 0, null, repeatable: true)?
            .WithMonsterKillRequirement(100, 444, context, gameConfiguration)
            .WithItemReward(14, 37, context, gameConfiguration, amount: 30)
            .WithItemReward(14, 40, context, gameConfiguration, amount: 15);
    }

    /// <summary>
    /// Reconciles rewards only for group 19 quests already attached to the giver whose number
    /// appears in Ep19Rewards. Each matching quest has its experience and zen handled
    /// independently.
    /// </summary>
    private static void SynchronizeEpisode19Rewards(IContext context, MonsterDefinition questGiver)
    {
        // The loop enumerates the giver's Quests while only each quest's Rewards collection is
        // changed, so the enumerated collection itself is not modified during iteration.
        foreach (var quest in questGiver.Quests.Where(q => q.Group == Episode19Group))
        {
            // A quest number missing from the table is left untouched rather than having its
            // rewards cleared.
            if (!Ep19Rewards.TryGetValue(quest.Number, out var rewards)) continue;

            // Experience and zen are processed separately, so one of them can be removed while the
            // other is kept or updated.
            SynchronizeRewardType(context, quest, QuestRewardType.Experience, rewards.Experience);
            SynchronizeRewardType(context, quest, QuestRewardType.Zen, rewards.Zen);
        }
    }

    /// <summary>
    /// Makes a quest have one reward of the given type with the expected value, or none when the
    /// value is zero or negative.
    /// </summary>
    private static void SynchronizeRewardType(
        IContext context,
        QuestDefinition quest,
        QuestRewardType rewardType,
        int expectedValue)
    {
        // Only the first reward of this type is considered; any further rewards of the same type
        // are left as they are.
        var existing = quest.Rewards.FirstOrDefault(r => r.RewardType == rewardType);

        // Positive values update or add a reward. Zero, or anything below it, is treated as
        // removal.
        if (expectedValue > 0)
        {
            // An existing reward is overwritten in place. Otherwise a new one is added through the
            // matching helper, with any type other than Experience going through WithMoneyReward,
            // since only Experience and Zen are passed in by the caller.
            if (existing is not null) existing.Value = expectedValue;
            else if (rewardType == QuestRewardType.Experience) quest.WithExperienceReward(expectedValue, context);
            else quest.WithMoneyReward(expectedValue, context);
        }
        else if (existing is not null)
        {
            // Removes the reward from the quest's collection. When no reward of this type exists
            // and the value is zero, nothing changes.
            quest.Rewards.Remove(existing);
        }
    }

    /// <summary>
    /// Creates and attaches a quest unless one with the same group, number and class already exists
    /// on the giver, in which case it returns null so callers skip their chained setup.
    /// </summary>
    private static QuestDefinition? EnsureQuest(
        IContext context,
        GameConfiguration gameConfiguration,
        MonsterDefinition questGiver,
        LocalizedString name,
        short group,
        short startingNumber,
        short number,
        short refuseNumber,
        int minimumLevel,
        int maximumLevel,
        CharacterClassNumber? qualifiedCharacter = null,
        bool repeatable = true,
        bool requiresClientAction = false)
    {
        // The class comparison is lifted to nullable byte. A null qualifiedCharacter matches only
        // existing quests without a class, and a given class matches only quests bound to that
        // class number. Starting and refuse numbers are not part of the check.
        if (questGiver.Quests.Any(q => q.Group == group && q.Number == number && q.QualifiedCharacter?.Number == (byte?)qualifiedCharacter)) return null;

        // The quest is created through the context, and its fields are filled in afterwards.
        var quest = context.CreateNew<QuestDefinition>();
        // The class number, or 0 when there is no class, is passed alongside group and number so
        // that class-bound copies of the same quest get different identifiers.
        quest.SetGuid(group, number, (byte?)qualifiedCharacter ?? 0);
        quest.QuestGiver = questGiver;
        // The link is set on both sides: QuestGiver on the quest, and the quest added to the
        // giver's Quests collection, which later duplicate checks in this run rely on.
        questGiver.Quests.Add(quest);
        quest.Name = name;
        quest.Group = group;
        quest.Number = number;
        quest.StartingNumber = startingNumber;
        quest.RefuseNumber = refuseNumber;
        quest.MinimumCharacterLevel = minimumLevel;
        quest.MaximumCharacterLevel = maximumLevel;
        quest.Repeatable = repeatable;
        quest.RequiresClientAction = requiresClientAction;
        // When a class is given, First throws InvalidOperationException if that class number is
        // not in the configuration's CharacterClasses, aborting the update.
        if (qualifiedCharacter.HasValue)
            quest.QualifiedCharacter = gameConfiguration.CharacterClasses.First(c => c.Number == (byte)qualifiedCharacter.Value);

        return quest;
    }
}
