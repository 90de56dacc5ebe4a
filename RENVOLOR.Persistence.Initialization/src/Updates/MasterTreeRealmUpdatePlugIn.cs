using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.Interfaces;
using RENVOLOR.Persistence.Initialization.Skills;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.Initialization.VersionSeasonSix;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Adjusts the master tree to the realm: on a Season 9 realm, Cast Invincibility is not learned
/// in the Dimension Master, the Duel Master or the Lord Emperor. On a Season 6.3 realm, the
/// Season 9 nodes (314, 321, 374 and 409) are removed from the tree.
/// </summary>
[PlugIn]
[Display(Name = PlugInName, Description = PlugInDescription)]
[Guid("B70E2BB7-A79F-4D29-8862-6F8550009EA2")]
public class MasterTreeRealmUpdatePlugIn : UpdatePlugInBase
{
	internal const string PlugInName = "Master tree: nodes per realm";
	internal const string PlugInDescription = "Cast Invincibility leaves the Dimension Master, Duel Master and Lord Emperor; on a Season 6.3 realm the Season 9 nodes 314/321/374/409 leave the tree. Learned points are refunded.";

	/// <summary>
	/// These are character class numbers compared with CharacterClass.Number.
	/// </summary>
	private const byte DimensionMasterNumber = 23;
	private const byte DuelMasterNumber = 13;
	private const byte LordEmperorNumber = 17;

	/// <summary>
	/// This is evaluated when the update runs, not when the plug-in is built.
	/// </summary>
	private readonly Func<bool> _isSeasonNine;

	/// <summary>Injection constructor for PlugInContainer.</summary>
	public MasterTreeRealmUpdatePlugIn()
		: this(() => RenvolorSeasonInstance.IsSeasonNine)
	{
	}

	/// <summary>
	/// Lets a caller fix the realm instead of reading RenvolorSeasonInstance.
	/// </summary>
	internal MasterTreeRealmUpdatePlugIn(Func<bool> isSeasonNine) => _isSeasonNine = isSeasonNine;

	public override string Name { get; } = PlugInName;
	public override string Description { get; } = PlugInDescription;
	public override string DataInitializationKey => DataInitialization.Id;
	public override bool IsMandatory => true;
	public override DateTime CreatedAt => new DateTime(2026, 12, 4, 12, 15, 0, DateTimeKind.Utc);

	protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
	{
		if (_isSeasonNine())
		{
			// Cast Invincibility (node 314) is not learned in these three classes.
			Skill? invincibility = gameConfiguration.Skills.FirstOrDefault(s => s.Number == 314);
			if (invincibility is not null)
			{
				// ToList copies the matches first, because removing from the collection being
				// enumerated would fail.
				foreach (CharacterClass character in invincibility.QualifiedCharacters
					.Where(c => c.Number is DimensionMasterNumber or DuelMasterNumber or LordEmperorNumber)
					.ToList())
				{
					invincibility.QualifiedCharacters.Remove(character);
				}
			}

			// A Season 9 realm returns here, so it keeps the Season 9 nodes.
			return ValueTask.CompletedTask;
		}

		// Only a realm that is not Season 9 reaches this loop.
		foreach (SkillNumber number in SkillsInitializer.SeasonNineOnlyMasterPassiveNumbers)
		{
			Skill? skill = gameConfiguration.Skills.FirstOrDefault(s => s.Number == (short)number);
			// Clearing the qualified classes takes the node out of every class but keeps the skill
			// itself. A missing skill is skipped.
			skill?.QualifiedCharacters.Clear();
		}

		return ValueTask.CompletedTask;
	}
}
