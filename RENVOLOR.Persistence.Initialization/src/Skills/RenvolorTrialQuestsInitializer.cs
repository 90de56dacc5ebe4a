/*
 * Seeds trial quests on the elf soldier quest giver: one per character class, each needing kills
 * of a class-specific monster plus Jewels of Chaos and granting the class skill. Initialize
 * returns without changes if the giver already has any quest of group 40, so it seeds only once
 * per configuration. Trials and the names array are walked by the same index, each trial is
 * expanded into its concrete classes, and CreateQuest builds and attaches each quest.
 * RenvolorSkillValues later finds these quests by group and overwrites the counts.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Quests;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.Initialization.CharacterClasses;
using RENVOLOR.Persistence.Initialization.Properties;

namespace RENVOLOR.Persistence.Initialization.Skills;

/// <summary>
/// Trial quests by class; rewards teach the class skill.
/// </summary>
internal class RenvolorTrialQuestsInitializer : InitializerBase
{
	/// <summary>
	/// Marks the trial quests: Initialize treats an existing quest of this group as already seeded,
	/// and RenvolorSkillValues.Apply finds the quests by it.
	/// </summary>
	internal const short TrialQuestGroup = 40;
	/// <summary>
	/// The quest giver. Initialize uses First, so a configuration without this monster makes it
	/// throw.
	/// </summary>
	internal const short ElfSoldierNumber = 0x101;
	/// <summary>
	/// Initial amounts only; RenvolorSkillValues.Apply overwrites them with its own constants.
	/// </summary>
	internal const int RequiredKills = 200;
	internal const int RequiredJewels = 5;
	/// <summary>
	/// These step numbers are shared by every trial quest; the qualified class is what tells the
	/// quests apart.
	/// </summary>
	private const short StartingNumber = 0;
	private const short QuestNumber = 1;
	private const short RefuseNumber = 2;
	private const byte JewelOfChaosGroup = 12;
	private const short JewelOfChaosNumber = 15;

	/// <summary>
	/// Entry i is named by names[i] in Initialize, so adding or moving an entry needs the matching
	/// name at the same position.
	/// </summary>
	internal static IReadOnlyList<(
		CharacterClasses.CharacterClasses ClassGroup,
		SkillNumber Skill,
		short MonsterNumber
	)> Trials { get; } =
		[
			(CharacterClasses.CharacterClasses.AllKnights, SkillNumber.KnightCharge, 0x160),
			(CharacterClasses.CharacterClasses.AllWizards, SkillNumber.ManaShield, 0x161),
			(CharacterClasses.CharacterClasses.AllElfs, SkillNumber.SpiritWolf, 0x162),
			(CharacterClasses.CharacterClasses.AllMGs, SkillNumber.HeavenSword, 0x163),
			(CharacterClasses.CharacterClasses.AllLords, SkillNumber.RoyalBeam, 0x164),
			(CharacterClasses.CharacterClasses.AllSummoners, SkillNumber.SoulDrain, 0x132),
			(CharacterClasses.CharacterClasses.AllFighters, SkillNumber.QuakeFist, 0x1C6)
		];

	public RenvolorTrialQuestsInitializer(
		IContext context,
		GameConfiguration gameConfiguration
	)
		: base(context, gameConfiguration) { }

	public override void Initialize()
	{
		var elfs = GameConfiguration.Monsters.First(m => m.Number == ElfSoldierNumber);
		if (elfs.Quests.Any(q => q.Group == TrialQuestGroup))
		{
			return;
		}

		// The jewel is looked up once by group 12 and number 15 and shared by all quests. First
		// throws if no such item exists.
		var jewel = GameConfiguration.Items.First(i =>
			i.Group == JewelOfChaosGroup && i.Number == JewelOfChaosNumber
		);

		var names = new LocalizedString[]
		{
			LocalizedStringResourceExtensions.FromResource(() => QuestNames.TrialOfTheDarkKnight),
			LocalizedStringResourceExtensions.FromResource(() => QuestNames.TrialOfTheDarkWizard),
			LocalizedStringResourceExtensions.FromResource(() => QuestNames.TrialOfTheFairyElf),
			LocalizedStringResourceExtensions.FromResource(() => QuestNames.TrialOfTheMagicGladiator),
			LocalizedStringResourceExtensions.FromResource(() => QuestNames.TrialOfTheDarkLord),
			LocalizedStringResourceExtensions.FromResource(() => QuestNames.TrialOfTheSummoner),
			LocalizedStringResourceExtensions.FromResource(() => QuestNames.TrialOfTheRageFighter)
		};

		for (var i = 0; i < Trials.Count; i++)
		{
			var (classGroup, skillNumber, monsterNumber) = Trials[i];
			// First throws if either the skill or the monster is missing, and quests already made
			// for earlier trials stay attached.
			var skill = GameConfiguration.Skills.First(s => s.Number == (short)skillNumber);
			var monster = GameConfiguration.Monsters.First(m => m.Number == monsterNumber);

			foreach (
				var characterClass in CharacterClassHelper.DetermineCharacterClasses(
					GameConfiguration,
					classGroup,
					false
				)
			)
			{
				// A class group can expand to several classes. Each gets its own quest with the
				// trial's name, monster, jewel and skill.
				CreateQuest(elfs, characterClass, names[i], monster, jewel, skill);
			}
		}
	}

	/// <summary>
	/// Matches by the item's group and number. A requirement with no item returns false.
	/// </summary>
	internal static bool IsJewelOfChaos(QuestItemRequirement requirement)
	{
		var item = requirement.Item;
		return item != null && item.Group == JewelOfChaosGroup && item.Number == JewelOfChaosNumber;
	}

	private void CreateQuest(
		MonsterDefinition questGiver,
		CharacterClass characterClass,
		LocalizedString name,
		MonsterDefinition monster,
		RENVOLOR.DataModel.Configuration.Items.ItemDefinition jewel,
		Skill skill
	)
	{
		var quest = Context.CreateNew<QuestDefinition>();
		// Group and quest number are the same for every trial quest, so the class number is the
		// only input that differs between calls.
		GuidHelper.SetGuid(quest, TrialQuestGroup, QuestNumber, characterClass.Number);
		questGiver.Quests.Add(quest);
		quest.QuestGiver = questGiver;
		quest.Name = name;
		quest.Group = TrialQuestGroup;
		quest.Number = QuestNumber;
		quest.StartingNumber = StartingNumber;
		quest.RefuseNumber = RefuseNumber;
		// Every trial needs character level 250 and cannot be repeated.
		quest.MinimumCharacterLevel = 250;
		quest.Repeatable = false;
		quest.QualifiedCharacter = characterClass;

		var killRequirement = Context.CreateNew<QuestMonsterKillRequirement>();
		killRequirement.MinimumNumber = RequiredKills;
		killRequirement.Monster = monster;
		quest.RequiredMonsterKills.Add(killRequirement);

		var itemRequirement = Context.CreateNew<QuestItemRequirement>();
		itemRequirement.MinimumNumber = RequiredJewels;
		itemRequirement.Item = jewel;
		quest.RequiredItems.Add(itemRequirement);

		var reward = Context.CreateNew<QuestReward>();
		reward.RewardType = QuestRewardType.GrantSkill;
		// A GrantSkill reward with value 1 that carries the trial's skill.
		reward.Value = 1;
		reward.SkillReward = skill;
		quest.Rewards.Add(reward);
	}
}
