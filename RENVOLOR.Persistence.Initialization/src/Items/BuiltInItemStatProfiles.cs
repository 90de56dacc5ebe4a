using RENVOLOR.AttributeSystem;
using RENVOLOR.DataModel.Configuration.Items;
using RENVOLOR.GameLogic.Attributes;

namespace RENVOLOR.Persistence.Initialization.Items;

internal static class BuiltInItemStatProfiles
{
    /// <summary>
    /// These strings are the keys Fill matches against profile.Name with case-sensitive ordinal
    /// equality. Renaming one means a stored profile with the old name no longer finds its
    /// definition.
    /// </summary>
    public static string Armor { get; } = "armor";

    public static string Book { get; } = "book";

    public static string FirstTierWing { get; } = "firstTierWing";

    public static string Helper { get; } = "helper";

    public static string Orb { get; } = "orb";

    public static string Sceptre { get; } = "sceptre";

    public static string Scroll { get; } = "scroll";

    public static string SecondTierCape { get; } = "secondTierCape";

    public static string SecondTierWing { get; } = "secondTierWing";

    public static string Shield { get; } = "shield";

    public static string SmallWing { get; } = "smallWing";

    public static string ThirdTierWing { get; } = "thirdTierWing";

    public static string Weapon { get; } = "weapon";

    public static IEnumerable<string> Names =>
        Definitions.Select(definition => definition.Name);

    /// <summary>
    /// Order matters only for Names, which yields the default profile first and then the others as
    /// listed. Fill takes the first entry whose name matches, so each name should appear once.
    /// </summary>
    private static IReadOnlyList<ProfileDefinition> Definitions { get; } = [
        new(
            ItemStatProfile.DefaultName,
            LevelPerItemLevel: 0,
            ExcellentLevelAdd: 0,
            StrengthPerOptionLevel: 4,
            Terms: [
                new(Stats.MinimumPhysBaseDmgByWeapon,
                    TablePart.Of("DamageIncreaseWeapons"),
                    TermPart.Values(25, 5, 0),
                    TermPart.Values(0, 5, 40)),
                MagicPower(Stats.StaffRise),
                MagicPower(Stats.ScepterRise),
                MagicPower(Stats.BookRise),
                new(Stats.DefenseRatePvm,
                    TablePart.Of("DefenseRateIncreaseShields"),
                    TermPart.Values(25, 5, 0),
                    TermPart.None),
                new(Stats.DefenseBase,
                    TablePart.Of("DefenseIncreaseArmors"),
                    TermPart.Values(12, 4, 5),
                    TermPart.Values(3, 2, 30))
            ],
            Requirements: [
                FormulaDefinition.Grows(Stats.TotalStrengthRequirementValue, 20, 3, 3),
                FormulaDefinition.Grows(Stats.TotalAgilityRequirementValue, 20, 3, 3),
                FormulaDefinition.Grows(Stats.TotalEnergyRequirementValue, 20, 3, 4),
                FormulaDefinition.Grows(Stats.TotalVitalityRequirementValue, 20, 3, 3),
                FormulaDefinition.Grows(Stats.TotalLeadershipRequirementValue, 20, 3, 3)
            ]),
        new(Armor, StrengthPerOptionLevel: 5),
        new(Book, Requirements: [FormulaDefinition.Grows(Stats.TotalEnergyRequirementValue, 20, 1, 3)]),
        new(FirstTierWing, Terms: [TermsDefinition.WithTable(Stats.DefenseBase, "DefenseBonus1stAnd2ndWings")]),
        new(Helper),
        new(Orb, Requirements: KeptStatRequirements()),
        new(Sceptre, Terms: [new(Stats.ScepterRise, 0)]),
        new(Scroll, Requirements: KeptStatRequirements()),
        new(SecondTierCape, Terms: [TermsDefinition.WithTable(Stats.DefenseBase, "DefenseBonus1stAnd2ndWings")]),
        new(SecondTierWing, Terms: [TermsDefinition.WithTable(Stats.DefenseBase, "DefenseBonus1stAnd2ndWings")]),
        new(Shield, Terms: [new(Stats.DefenseShield,
            TablePart.Of("DefenseIncreaseShields"),
            TermPart.None,
            TermPart.Values(20, 2, 0, true))]),
        new(SmallWing, Terms: [TermsDefinition.WithTable(Stats.DefenseBase, "DefenseBonus1stAnd2ndWings")]),
        new(ThirdTierWing, Terms: [TermsDefinition.WithTable(Stats.DefenseBase, "DefenseBonus3rdWings")]),
        new(Weapon)
    ];

    /// <summary>
    /// The default profile uses this for the staff, sceptre and book rises. There is no level bonus
    /// table, and PerLevelAfterHalving is 2.
    /// </summary>
    private static TermsDefinition MagicPower(AttributeDefinition rise) =>
        new(rise,
            TablePart.None,
            TermPart.Values(25, 5, 0),
            TermPart.Values(0, 2, 60),
            PerLevelAfterHalving: 2);

    /// <summary>
    /// Each call builds a new list, so Orb and Scroll do not share one instance. Leadership is not
    /// part of this list.
    /// </summary>
    private static IReadOnlyList<FormulaDefinition> KeptStatRequirements() => [
        FormulaDefinition.KeptBase(Stats.TotalStrengthRequirementValue),
        FormulaDefinition.KeptBase(Stats.TotalAgilityRequirementValue),
        FormulaDefinition.KeptBase(Stats.TotalEnergyRequirementValue),
        FormulaDefinition.KeptBase(Stats.TotalVitalityRequirementValue)
    ];

    public static void Fill(ItemStatProfile profile, Func<ItemStatTerms> createTerms,
        Func<ItemRequirementFormula> createFormula, Func<string, ItemLevelBonusTable> findTable,
        Func<AttributeDefinition, AttributeDefinition> findAttribute)
    {
        // An unknown name throws before anything is written, so the profile stays unchanged.
        var definition = Definitions.FirstOrDefault(d => d.Name == profile.Name)
                         ?? throw new ArgumentException(
                             $"There is no built-in item stat profile named '{profile.Name}'.", nameof(profile));
        // Null values in the definition are written as null, so Fill always overwrites these three
        // properties.
        profile.LevelPerItemLevel = definition.LevelPerItemLevel;
        profile.ExcellentLevelAdd = definition.ExcellentLevelAdd;
        profile.StrengthPerOptionLevel = definition.StrengthPerOptionLevel;
        // Fill only appends and never clears StatTerms, so filling the same profile twice
        // duplicates every entry. A null Terms list adds nothing.
        foreach (var (attribute, table, excellent, ancient, perLevelAfterHalving) in definition.Terms ?? [])
        {
            var terms = createTerms();
            // The stored terms reference whatever findAttribute returns, not the static Stats
            // instance.
            terms.Attribute = findAttribute(attribute);
            terms.TableState = table.State;
            // Only TablePart.Of carries a name. For None and NotWritten the table is left null and
            // findTable is not called.
            terms.Table = table.Table is not null ? findTable(table.Table) : null;
            excellent.WriteTo(terms, false);
            ancient.WriteTo(terms, true);
            terms.PerLevelAfterHalving = perLevelAfterHalving;
            profile.StatTerms.Add(terms);
        }

        // Positional deconstruction binds by parameter order. Add, LevelWeight and Percent are all
        // int, so reordering the record's parameters would silently swap them here.
        foreach (var (attribute, keepBase, add, levelWeight, percent) in definition.Requirements ?? [])
        {
            var formula = createFormula();
            formula.Attribute = findAttribute(attribute);
            formula.KeepBase = keepBase;
            formula.Add = add;
            formula.LevelWeight = levelWeight;
            formula.Percent = percent;
            profile.RequirementFormulas.Add(formula);
        }
    }

    /// <param name="Name">The name the built-in profile is defined to be applied by.</param>
    /// <param name="LevelPerItemLevel">The level per item level the profile sets.</param>
    /// <param name="ExcellentLevelAdd">The excellent level addition the profile sets.</param>
    /// <param name="StrengthPerOptionLevel">The strength per option level the profile sets.</param>
    /// <param name="Terms"> The statistics the profile contains.
    /// If it is <see langword="null" />, the profile will apply only the other value. </param>
    /// <param name="Requirements"> The requirement formulas the profile contains.
    /// If it is <see langword="null" />, the profile will apply only the other value. </param>
    private sealed record ProfileDefinition(string Name,
        int? LevelPerItemLevel = null,
        int? ExcellentLevelAdd = null,
        int? StrengthPerOptionLevel = null,
        IReadOnlyList<TermsDefinition>? Terms = null,
        IReadOnlyList<FormulaDefinition>? Requirements = null);

    /// <param name="Attribute">The attribute where the terms end up.</param>
    /// <param name="Table">How the item level bonus table is set.</param>
    /// <param name="Excellent">The terms used when the item is an excellent one.</param>
    /// <param name="Ancient">The terms used when the item is an ancient one.</param>
    private sealed record TermsDefinition(AttributeDefinition Attribute, TablePart Table, TermPart Excellent,
        TermPart Ancient, int? PerLevelAfterHalving = null)
    {
        /// <summary>
        /// The table and both term parts stay in the Preserve state; only PerLevelAfterHalving is
        /// set. The sceptre profile uses this with 0.
        /// </summary>
        public TermsDefinition(AttributeDefinition attribute, int? perLevelAfterHalving) : this(attribute,
            TablePart.NotWritten, TermPart.NotWritten, TermPart.NotWritten, perLevelAfterHalving)
        {
        }

        /// <summary>
        /// This sets only the table. Both the excellent and ancient parts are left in the Preserve
        /// state.
        /// </summary>
        public static TermsDefinition WithTable(AttributeDefinition attribute, string table) => new(attribute,
            TablePart.Of(table), TermPart.NotWritten, TermPart.NotWritten);
    }

    /// <param name="State">How the item level bonus table is set.</param>
    /// <param name="Table">The item level bonus table to use.</param>
    private sealed record TablePart(ItemStatTermState State, string? Table)
    {
        /// <summary>
        /// Preserve is paired with a null table, so Fill never looks one up.
        /// </summary>
        public static TablePart NotWritten { get; } = new(ItemStatTermState.Preserve, null);

        public static TablePart None { get; } = new(ItemStatTermState.NoItemLevelBonus, null);

        public static TablePart Of(string table) => new(ItemStatTermState.UseTable, table);
    }

    /// <param name="State">Whether the terms part is preserved, unused or set by values.</param>
    /// <param name="Times">The multiplier of the terms.</param>
    /// <param name="Add">The value added by the terms.</param>
    /// <param name="DropLevelDivisor">The drop level divisor of the terms.</param>
    /// <param name="AfterLevelBonus">Whether the terms apply after the item level bonus.</param>
    private sealed record TermPart(ItemStatTermState State, int Times, int Add, int DropLevelDivisor,
        bool AfterLevelBonus)
    {
        /// <summary>
        /// All numbers are zero, so only State carries meaning.
        /// </summary>
        public static TermPart NotWritten { get; } = new(ItemStatTermState.Preserve, 0, 0, 0, false);

        public static TermPart None { get; } = new(ItemStatTermState.NoItemLevelBonus, 0, 0, 0, false);

        /// <summary>
        /// For example, Values(25, 5, 0) writes UseValues with Times 25, Add 5 and DropLevelDivisor
        /// 0.
        /// </summary>
        public static TermPart Values(int times, int add, int dropLevelDivisor, bool afterLevelBonus = false) =>
            new(ItemStatTermState.UseValues, times, add, dropLevelDivisor, afterLevelBonus);

        /// <summary>
        /// isAncient chooses whether this part goes to the Ancient* or the Excellent* properties.
        /// Fill calls it once for each.
        /// </summary>
        public void WriteTo(ItemStatTerms terms, bool isAncient)
        {
            if (isAncient)
            {
                terms.AncientState = State;
                terms.AncientTimes = Times;
                terms.AncientAdd = Add;
                terms.AncientDropLevelDivisor = DropLevelDivisor;
                terms.AncientAfterLevelBonus = AfterLevelBonus;
                return;
            }

            terms.ExcellentState = State;
            terms.ExcellentTimes = Times;
            terms.ExcellentAdd = Add;
            terms.ExcellentDropLevelDivisor = DropLevelDivisor;
        }
    }

    /// <param name="Attribute">The requirement attribute the formula applies to.</param>
    /// <param name="KeepBase">Whether the formula keeps the base requirement.</param>
    /// <param name="Add">The value the formula adds.</param>
    /// <param name="LevelWeight">The weight the formula lets the item level have.</param>
    /// <param name="Percent">The percent the formula applies.</param>
    private sealed record FormulaDefinition(AttributeDefinition Attribute, bool KeepBase, int Add, int LevelWeight,
        int Percent)
    {
        /// <summary>
        /// Grows(Stats.TotalStrengthRequirementValue, 20, 3, 3) stores KeepBase false, Add 20,
        /// LevelWeight 3 and Percent 3.
        /// </summary>
        public static FormulaDefinition Grows(AttributeDefinition attribute, int add, int levelWeight, int percent) =>
            new(attribute, false, add, levelWeight, percent);

        /// <summary>
        /// KeepBase is true and all numbers are zero; Orb and Scroll use this.
        /// </summary>
        public static FormulaDefinition KeptBase(AttributeDefinition attribute) => new(attribute, true, 0, 0, 0);
    }
}
