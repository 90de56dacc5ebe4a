/*
 * Updates the game configuration for season nine's master level cap and four skills. The cap moves
 * from 200 to 330 only while it is still exactly 200. For each entry in SeasonNineOnlySkills, the
 * skill is found by number or created. Its mana consume requirement is then aligned with the
 * entry, and its qualified classes are set to exactly the classes other than numbers 24 and 25.
 * Name, range, type and target are written only for newly created skills, not for existing ones.
 */
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Interfaces;
using RENVOLOR.PlugIns;
using RENVOLOR.Persistence.Initialization.Properties;
using RENVOLOR.Persistence.Initialization.Skills;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace RENVOLOR.Persistence.Initialization.Updates.SeasonNine;

[PlugIn]
[Display(
    Name = nameof(PlugInResources.SeasonNineSystemsUpdatePlugIn_Name),
    Description = nameof(PlugInResources.SeasonNineSystemsUpdatePlugIn_Description),
    ResourceType = typeof(PlugInResources)
)]
[Guid("C4E12A80-9F3B-4D72-8E11-5B09A2C6F301")]
public class SeasonNineSystemsUpdatePlugIn : SeasonNineUpdatePlugInBase
{
    /// <summary>
    /// Each entry holds skill number, localized name string, range, mana cost, skill type and
    /// target. Every entry costs 30 mana, so only the add and update branches of the mana logic
    /// run.
    /// </summary>
    private static readonly (
        SkillNumber Skill,
        string Name,
        short Range,
        int Mana,
        SkillType Type,
        SkillTarget Target)[] SeasonNineOnlySkills =
    {
        (
            SkillNumber.SpellOfProtection,
            "Spell of Protection||vi=Phép Bảo Hộ||de=Schutzzauber||zh-CN=守护咒语",
            0,
            30,
            SkillType.Buff,
            SkillTarget.Self
        ),
        (
            SkillNumber.SpellOfRestriction,
            "Spell of Restriction||vi=Phép Trói Buộc||de=Bannzauber||zh-CN=束缚咒语",
            3,
            30,
            SkillType.Debuff,
            SkillTarget.Self
        ),
        (
            SkillNumber.SpellOfPursuit,
            "Spell of Pursuit||vi=Phép Truy Đuổi||de=Verfolgungszauber||zh-CN=追击咒语",
            0,
            30,
            SkillType.Buff,
            SkillTarget.Self
        ),
        (
            SkillNumber.ShieldBurnS9,
            "Shield-Burn||vi=Thiêu Đốt Khiên SD||de=Schildbrand||zh-CN=护盾焚烧",
            3,
            30,
            SkillType.Debuff,
            SkillTarget.Self
        )
    };

    /// <summary>
    /// The cap changes only from this exact value, so a custom cap is kept.
    /// </summary>
    private const short SeasonSixMasterLevelCap = 200;
    private const short SeasonNineMasterLevelCap = 330;

    public SeasonNineSystemsUpdatePlugIn()
    {
    }

    internal SeasonNineSystemsUpdatePlugIn(
        System.Func<bool> isSeasonNine)
        : base(isSeasonNine)
    {
    }

    public override string Name
        => PlugInResources.SeasonNineSystemsUpdatePlugIn_Name;

    public override string Description
        => PlugInResources.SeasonNineSystemsUpdatePlugIn_Description;

    public override System.DateTime CreatedAt
        => new(2026, 11, 26, 9, 0, 0, System.DateTimeKind.Utc);

    public override int Version => 3;

    public override System.DateTime UpdatedAt
        => new(2026, 11, 27, 15, 0, 0, System.DateTimeKind.Utc);

    protected override ValueTask ApplySeasonNineAsync(
        IContext context,
        GameConfiguration gameConfiguration)
    {
        if (gameConfiguration.MaximumMasterLevel == SeasonSixMasterLevelCap)
        {
            gameConfiguration.MaximumMasterLevel = SeasonNineMasterLevelCap;
        }

        // Materialized once because it is read for every skill, both when removing classes and
        // when adding them.
        var qualified = gameConfiguration.CharacterClasses
            .Where(c => c.Number != 24 && c.Number != 25)
            .ToList();
        foreach (var spec in SeasonNineOnlySkills)
        {
            var skill = gameConfiguration.Skills
                .FirstOrDefault(s => s.Number == (short)spec.Skill);
            if (skill is null)
            {
                // A new skill takes its fields from the entry, plus physical damage and one hit
                // per attack. Its GUID is set from the skill number before it is added to the
                // configuration.
                skill = context.CreateNew<Skill>();
                skill.Number = (short)spec.Skill;
                skill.Name = new LocalizedString(spec.Name);
                skill.Range = spec.Range;
                skill.SkillType = spec.Type;
                skill.Target = spec.Target;
                skill.DamageType = DamageType.Physical;
                skill.NumberOfHitsPerAttack = 1;
                GuidHelper.SetGuid(skill, skill.Number);
                gameConfiguration.Skills.Add(skill);
            }
            // Resolves CurrentMana to the configuration's own attribute object so the lookup
            // compares against the instance stored there.
            var manaAttribute = Stats.CurrentMana.GetPersistent(gameConfiguration);
            var manaRequirement = skill.ConsumeRequirements
                .FirstOrDefault(r => Equals(r.Attribute, manaAttribute));
            // The three branches keep the mana requirement in step with the entry. A cost of zero
            // or less removes an existing requirement. A positive cost adds one when it is
            // missing, or overwrites the minimum, so an existing 20 becomes 30.
            if (spec.Mana <= 0 && manaRequirement is not null)
            {
                skill.ConsumeRequirements.Remove(manaRequirement);
            }
            else if (spec.Mana > 0 && manaRequirement is null)
            {
                manaRequirement = context.CreateNew<AttributeRequirement>();
                manaRequirement.Attribute = manaAttribute;
                manaRequirement.MinimumValue = spec.Mana;
                skill.ConsumeRequirements.Add(manaRequirement);
            }
            else if (spec.Mana > 0 && manaRequirement is not null)
            {
                manaRequirement.MinimumValue = spec.Mana;
            }
            // The ToList copy lets classes be removed from QualifiedCharacters without changing
            // the collection under its own enumerator.
            foreach (var characterClass in
                     skill.QualifiedCharacters.Where(c => !qualified.Contains(c)).ToList())
            {
                skill.QualifiedCharacters.Remove(characterClass);
            }
            // Adding the missing classes after the removals leaves exactly the qualified set,
            // whatever the skill held before.
            foreach (var characterClass in qualified.Where(c => !skill.QualifiedCharacters.Contains(c)))
            {
                skill.QualifiedCharacters.Add(characterClass);
            }
        }
        return ValueTask.CompletedTask;
    }
}
