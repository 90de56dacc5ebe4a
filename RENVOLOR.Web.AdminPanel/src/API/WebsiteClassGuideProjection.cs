/*
 * Turns game configuration into size-limited anonymous objects for the class guide.
 * AvailableClasses picks active classes in number order. Build assembles one class's base stats,
 * base values, formulas that feed a fixed set of target stats, and the skills the class qualifies
 * for, while Class, Skill, AttrValues and Name shape the nested items. Text passes through
 * LimitText and lists are capped by the constants, with Build flagging cut formulas or skills.
 * Entries whose attributes lack a label, or whose values are non-finite, are dropped.
 */
using System.Globalization;
using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic;
using RENVOLOR.GameLogic.Attributes;
using RENVOLOR.Interfaces;
using RENVOLOR;
using RENVOLOR.GameLogic.PlugIns.BuildCalculator;
using RENVOLOR.GameLogic.PlugIns.CatchupCap;

namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>Bounded read model kept testable without a live persistence/network stack.</summary>
public static class WebsiteClassGuideProjection
{
    /// <summary>
    /// Upper bounds for each emitted list. Each list is cut with Take, so oversized configuration
    /// data never grows the response past these counts.
    /// </summary>
    private const int MaximumClasses = 32;
    private const int MaximumAttributes = 32;
    private const int MaximumFormulas = 80;
    private const int MaximumSkills = 160;
    private const int MaximumTextLength = 120;
    /// <summary>
    /// Every localized name is emitted in these two cultures.
    /// </summary>
    private static readonly CultureInfo English = CultureInfo.GetCultureInfo("en");
    private static readonly CultureInfo Vietnamese = CultureInfo.GetCultureInfo("vi");
    /// <summary>
    /// Formulas and base values are exposed only when they target one of these stats.
    /// </summary>
    private static readonly HashSet<AttributeDefinition> FormulaTargets =
    [
        Stats.MaximumHealth,
        Stats.MaximumMana,
        Stats.MaximumShield,
        Stats.MaximumShieldTemp,
        Stats.MaximumAbility,
        Stats.MinimumPhysBaseDmg,
        Stats.MaximumPhysBaseDmg,
        Stats.MinimumWizBaseDmg,
        Stats.MaximumWizBaseDmg,
        Stats.MinimumCurseBaseDmg,
        Stats.MaximumCurseBaseDmg,
        Stats.DefenseBase,
        Stats.DefenseFinal,
        Stats.AttackSpeed,
        Stats.AttackRatePvm,
        Stats.DefenseRatePvm,
    ];

    /// <summary>Ordered list of bounded active classes.</summary>
    public static CharacterClass[] AvailableClasses(GameConfiguration configuration) => configuration.CharacterClasses
        .Where(static item => item.IsActive)
        .OrderBy(static item => item.Number)
        .Take(MaximumClasses)
        .ToArray();

    /// <summary>Builds a selected class over its static growth formulas and qualified skills.</summary>
    public static object Build(GameConfiguration configuration, CharacterClass characterClass)
    {
        // A formula is kept only if its target is in FormulaTargets and its input has a label. An
        // operand attribute must also have a label, or, without one, the fixed operand must be
        // finite. Both enums must be defined. Taking one extra item detects overflow: 81 matches
        // give a length of 81, above 80, so truncated is true while only 80 are emitted.
        var relationships = characterClass.AttributeCombinations
            .Where(static relationship => relationship.TargetAttribute is { } target
                && FormulaTargets.Contains(target)
                && Label(relationship.InputAttribute) is not null
                && (relationship.OperandAttribute is { } operandAttribute ? Label(operandAttribute) is not null : float.IsFinite(relationship.InputOperand))
                && Enum.IsDefined(relationship.InputOperator)
                && Enum.IsDefined(relationship.AggregateType))
            .Take(MaximumFormulas + 1).ToArray();
        // Selects skills whose QualifiedCharacters contain this class, in number order, fetching
        // one extra for the same truncation check.
        var skills = configuration.Skills
            .Where(skill => skill.QualifiedCharacters.Contains(characterClass))
            .OrderBy(static skill => skill.Number)
            .Take(MaximumSkills + 1).ToArray();
        var number = characterClass.Number;
        var nextClass = characterClass.NextGenerationClass;
        // The next class is summarized only when it is active and inside the capped available
        // list. Otherwise it is null.
        var nextSummary = nextClass is { IsActive: true } && AvailableClasses(configuration).Contains(nextClass)
            ? Class(nextClass)
            : null;
        var home = characterClass.HomeMap;
        // An inactive or missing home map yields null instead of a name.
        var homeName = home is not null && home.IsActive ? Name(home.Name) : null;
        return new
        {
            classNumber = number,
            nextGenerationClass = nextSummary,
            homeMap = homeName,
            baseAttributes = characterClass.StatAttributes
                .Where(static stat => Label(stat.Attribute) is not null && float.IsFinite(stat.BaseValue))
                .Take(MaximumAttributes)
                .Select(static stat => new { attribute = Label(stat.Attribute), baseValue = stat.BaseValue, playerIncreasable = stat.IncreasableByPlayer })
                .ToArray(),
            baseValues = characterClass.BaseAttributeValues
                .Where(static value => value.Definition is { } definition
                    && FormulaTargets.Contains(definition)
                    && float.IsFinite(value.Value)
                    && Enum.IsDefined(value.AggregateType))
                .Take(MaximumAttributes)
                .Select(static value => new { attribute = Label(value.Definition), value = value.Value, aggregate = value.AggregateType.ToString() })
                .ToArray(),
            formulas = relationships.Take(MaximumFormulas).Select(relationship =>
            {
                var target = Label(relationship.TargetAttribute);
                var input = Label(relationship.InputAttribute);
                // With no operand attribute this label is null, and fixedOperand carries
                // InputOperand instead.
                var operand = Label(relationship.OperandAttribute);
                return new
                {
                    target,
                    input,
                    operand,
                    fixedOperand = relationship.OperandAttribute is null ? (float?)relationship.InputOperand : null,
                    @operator = relationship.InputOperator.ToString(),
                    aggregate = relationship.AggregateType.ToString(),
                };
            }).ToArray(),
            skills = skills.Take(MaximumSkills).Select(Skill).ToArray(),
            truncated = relationships.Length > MaximumFormulas || skills.Length > MaximumSkills,
        };
    }

    /// <summary>
    /// The creation level requirement is reported only for creatable classes and is null otherwise.
    /// </summary>
    internal static object Class(CharacterClass value) => new
    {
        number = value.Number,
        name = Name(value.Name),
        canGetCreated = value.CanGetCreated,
        creationLevelRequirement = value.CanGetCreated ? value.LevelRequirementByCreation : (short?)null,
        isMasterClass = value.IsMasterClass,
    };

    internal static string? LimitText(string? value)
    {
        var text = value?.Trim();
        // Trims the text, turns null, empty or whitespace into null, and keeps at most 120
        // characters. For example, a 200-character description keeps its first 120.
        return string.IsNullOrWhiteSpace(text) ? null : text[..Math.Min(text.Length, MaximumTextLength)];
    }

    /// <summary>
    /// The master block is null for skills without a MasterDefinition. A value formula is kept only
    /// if it has 1 to 400 characters, and at most 32 required skills are named.
    /// </summary>
    private static object Skill(Skill skill) => new
    {
        number = skill.Number,
        name = Name(skill.Name),
        range = skill.Range,
        attackDamage = skill.AttackDamage,
        masterRank = skill.MasterDefinition?.Rank,
        master = skill.MasterDefinition is { } master ? new
        {
            minimumLevel = master.MinimumLevel,
            maximumLevel = master.MaximumLevel,
            valueFormula = master.ValueFormula is { Length: > 0 and <= 400 } formula ? formula : null,
            requiredSkills = master.RequiredMasterSkills.Take(MaximumAttributes).Select(required => Name(required.Name)).ToArray(),
        } : null,
        requirements = AttrValues(skill.Requirements),
        consumption = AttrValues(skill.ConsumeRequirements),
    };

    /// <summary>
    /// Keeps only requirements whose attribute has a label, up to 32, and reports MinimumValue as
    /// the value.
    /// </summary>
    private static object[] AttrValues(IEnumerable<AttributeRequirement> values) => values
        .Where(static requirement => Label(requirement.Attribute) is not null)
        .Take(MaximumAttributes)
        .Select(static requirement => (object)new { attribute = Label(requirement.Attribute), value = requirement.MinimumValue })
        .ToArray();

    /// <summary>
    /// Each translation falls back when the culture is missing, and a blank result becomes null
    /// through LimitText.
    /// </summary>
    private static object Name(LocalizedString value) => new
    {
        en = LimitText(value.GetTranslation(English, fallback: true)),
        vi = LimitText(value.GetTranslation(Vietnamese, fallback: true)),
    };

    /// <summary>
    /// A null attribute or a blank designation gives null, which the filters above use to drop the
    /// entry.
    /// </summary>
    private static string? Label(AttributeDefinition? attribute) => LimitText(attribute?.Designation);
}
