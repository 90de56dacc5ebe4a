/*
 * Changes the agility-to-base-defense factor of character classes 12 and 13 from 0.2 to 0.25. For
 * each such class it takes the first attribute combination that feeds TotalAgility into
 * DefenseBase. It rewrites that operand only if it still holds the old factor.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// The defense of the Magic Gladiator and the Duel Master is agility / 4 in the Season 6/9
/// server suites instead of agility / 5.
/// </summary>
[PlugIn]
[Display(Name = PlugInName, Description = PlugInDescription)]
[Guid("3C9E5B27-81D4-4A6F-9E02-B7F4D1A86C53")]
public class MagicGladiatorDefenseUpdatePlugIn : UpdatePlugInBase
{
	internal const string PlugInName = "Magic Gladiator defense: agility / 4";
	internal const string PlugInDescription = "Sets the defense of the Magic Gladiator and the Duel Master to agility / 4 instead of agility / 5.";

	private const float OldOperand = 0.2f;
	private const float NewOperand = 0.25f;

	public override string Name { get; } = PlugInName;
	public override string Description { get; } = PlugInDescription;
	public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;
	public override bool IsMandatory => true;
	public override DateTime CreatedAt => new DateTime(2026, 11, 20, 12, 0, 0, DateTimeKind.Utc);

	protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
	{
		foreach (CharacterClass c in gameConfiguration.CharacterClasses.Where(c => c.Number is 12 or 13))
		{
			var relationship = c.AttributeCombinations
				.FirstOrDefault(r => r.TargetAttribute == Stats.DefenseBase && r.InputAttribute == Stats.TotalAgility);
			// The float is compared within a small tolerance instead of by equality. A class
			// without this combination, or with a factor other than 0.2, is left alone, so custom
			// values survive and a second run does nothing. With 0.25, agility 400 gives 100
			// instead of 80.
			if (relationship is not null && Math.Abs(relationship.InputOperand - OldOperand) < 0.0001f)
				relationship.InputOperand = NewOperand;
		}

		return ValueTask.CompletedTask;
	}
}
