/*
 * Adjusts the ranks and prerequisites of four master skills in the stored configuration.
 * ApplyAsync moves two skills from rank 2, swaps one prerequisite and adds another. Each change is
 * guarded so it acts only when the data still matches the expected state. The helpers Skill and
 * Definition look up a skill by number and its master definition, and return null when either is
 * absent.
 */
using System.Runtime.InteropServices;
using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Persistence.Initialization.Skills;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// The ranks and the links of the Season 6/9 master tree: Lightning Resistance sits at rank 3,
/// Ice Resistance at rank 4, Summoned Monster Strengthen 2 is reached from Strengthen 1, and
/// Command Attack Increase is reached from Scepter Pet Strengthened.
/// </summary>
[PlugIn]
[Display(Name = PlugInName, Description = PlugInDescription)]
[Guid("A6C34E91-2D7B-4F05-8E19-7B3D52C0F6A8")]
public class MasterTreeRanksAndLinksUpdatePlugIn : UpdatePlugInBase
{
	internal const string PlugInName = "Master tree ranks and links";
	internal const string PlugInDescription = "Lightning Resistance at rank 3, Ice Resistance at rank 4, Summoned Monster Str 2 after Str 1, Command Attack Increase after Scepter Pet Str, as in the master tree.";

	public override string Name { get; } = PlugInName;
	public override string Description { get; } = PlugInDescription;
	public override string DataInitializationKey => DataInitialization.Id;
	public override bool IsMandatory => true;
	public override DateTime CreatedAt => new DateTime(2026, 11, 21, 21, 10, 0, DateTimeKind.Utc);

	protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
	{
		SetRank(gameConfiguration, SkillNumber.LightningResistanceInc, 3);
		SetRank(gameConfiguration, SkillNumber.IceResistanceIncrease, 4);

		MasterSkillDefinition? summon = Definition(gameConfiguration, SkillNumber.SummonedMonsterStr2);
		// The prerequisite is replaced only when it is exactly one skill with number 30; any other
		// set of prerequisites is left unchanged. If Strengthen 1 is missing, the list is not
		// cleared.
		if (summon is not null && summon.RequiredMasterSkills.Count == 1 && summon.RequiredMasterSkills.First().Number == 30)
		{
			Skill? str1 = Skill(gameConfiguration, SkillNumber.SummonedMonsterStr1);
			if (str1 is not null)
			{
				summon.RequiredMasterSkills.Clear();
				summon.RequiredMasterSkills.Add(str1);
			}
		}

		MasterSkillDefinition? attackUp = Definition(gameConfiguration, SkillNumber.CommandAttackInc);
		// The Scepter Pet prerequisite is added only when the skill has no prerequisites yet, so a
		// second run does not add it twice.
		if (attackUp is not null && attackUp.RequiredMasterSkills is { Count: 0 })
		{
			Skill? scepterStr = Skill(gameConfiguration, SkillNumber.UseScepterPetStr);
			if (scepterStr is not null)
				attackUp.RequiredMasterSkills.Add(scepterStr);
		}

		return ValueTask.CompletedTask;
	}

	private static void SetRank(GameConfiguration gameConfiguration, SkillNumber number, byte rank)
	{
		MasterSkillDefinition? definition = Definition(gameConfiguration, number);
		// Only a skill still at rank 2 is moved, so a rank set to anything else is kept and a
		// repeated run does nothing.
		if (definition is not null && definition.Rank == 2)
			definition.Rank = rank;
	}

	/// <summary>
	/// Returns the first skill whose number equals the enum value cast to short, or null if there
	/// is none.
	/// </summary>
	private static Skill? Skill(GameConfiguration gameConfiguration, SkillNumber number)
		=> gameConfiguration.Skills.FirstOrDefault(s => s.Number == (short)number);

	/// <summary>
	/// Returns null when the skill is missing or has no master definition, and every caller then
	/// skips that skill.
	/// </summary>
	private static MasterSkillDefinition? Definition(GameConfiguration gameConfiguration, SkillNumber number)
		=> Skill(gameConfiguration, number)?.MasterDefinition;
}
