/*
 * Builds the two JSON documents the client reads by projecting game state into anonymous objects
 * and serialising them with one shared option set. WriteState combines the engine's status,
 * current progress, completed and skipped step sets and owed rewards for one character.
 * WritePublic uses only the configuration. Both share the Reward and Kit projections. Display
 * names come from the optional itemName and classes arguments, which WriteState never passes, so
 * its item and class names are always null. Because nulls are not written, sections such as
 * current, kit or a missing name simply do not appear in the output.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.Missions;
using System.Linq;

namespace RENVOLOR.GameLogic.PlugIns.Onboarding;

/// <summary>
/// Serialises the onboarding tracker payloads. There is one builder for each
/// of the two JSON documents the client consumes: the per-client state and
/// the public configuration.
/// </summary>
public static class OnboardingStateWriter
{
    /// <summary>
    /// CamelCase leaves the already lowercase anonymous member names unchanged. The enum converter
    /// writes Kind, CoinType and status-like enums as names rather than numbers. WhenWritingNull
    /// drops every null member, for example current when the character has no step in progress.
    /// </summary>
    private static readonly JsonSerializerOptions Options = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        Converters = { new JsonStringEnumConverter() },
    };

    /// <summary>
    /// Per-client state. <paramref name="target"/> is where the client's
    /// objective arrow points; see <see cref="OnboardingTarget"/>.
    /// <paramref name="kitNew"/> / <paramref name="classNumber"/> add the
    /// starter kit for a brand-new character.
    /// </summary>
    public static string WriteState(
        OnboardingEngine engine,
        string characterId,
        OnboardingFacts facts,
        OnboardingTarget? target,
        bool kitNew,
        int classNumber,
        OnboardingBoardEvent? boardEvent)
    {
        var configuration = engine.Configuration;
        // Status is read separately from the configuration. With the guide disabled, an Active
        // character is reported as "off", but a Done or Skipped character still reports "done" or
        // "skipped".
        var status = engine.StatusOf(characterId);
        var progress = engine.Progress(characterId, facts);
        var (completed, skipped) = engine.StepsOf(characterId);
        // Materialised once because the list is walked three times: for the step projection, the
        // completed count and the total.
        var steps = configuration.EnabledSteps().ToList();
        // Target is clamped so that a configured 0 or negative value is sent as 1. For example,
        // Target = 0 is written as target = 1. For owed rewards, coins is reported as 0 once
        // CoinsGiven is set, so coins already paid are not listed again. The kit is included only
        // when kitNew is true and is narrowed to classNumber.
        var open = new
        {
            version = 1,
            status = configuration.GuideEnabled || status != OnboardingStatus.Active ? StatusName(status) : "off",
            steps = steps.Select(s => new
            {
                id = s.Id,
                kind = s.Kind,
                titleEn = s.TitleEn,
                titleVi = s.TitleVi,
                hintEn = s.HintEn,
                hintVi = s.HintVi,
                target = Math.Max(1, s.Target),
                optional = s.Optional,
                complete = completed.Contains(s.Id),
                skipped = skipped.Contains(s.Id),
                reward = Reward(s.Reward),
            }).ToList(),
            current = progress is { } p ? new
            {
                id = p.Step.Id,
                progress = p.Value,
                target = p.Target,
                route = target,
            } : null,
            completed = steps.Count(s => completed.Contains(s.Id)),
            total = steps.Count,
            finalReward = Reward(configuration.FinalReward),
            owed = engine.Owed(characterId).Select(o => new
            {
                kind = o.Kind,
                titleEn = o.TitleEn,
                titleVi = o.TitleVi,
                zen = o.Zen,
                coins = o.CoinsGiven ? 0 : o.Coins,
                coinType = o.CoinType,
                items = o.Items.Select(Item).ToList(),
                buffMinutes = o.BuffMinutes,
            }).ToList(),
            // Present on the briefing broadcast to a brand-new character.
            kit = kitNew ? Kit(configuration.StarterKit, classNumber, null) : null,
            boardEvent,
        };

        // The result is compact JSON, because no indentation option is set.
        return JsonSerializer.Serialize(open, Options);
    }

    /// <summary>
    /// The public configuration; everything personal stays in the
    /// per-client state document.
    /// </summary>
    public static string WritePublic(OnboardingConfiguration configuration, Func<short, short, string>? itemName = null, IReadOnlyList<(int ClassNumber, string Name)>? classes = null)
    {
        // settingsTab is always true. Steps and finalReward become null, and are therefore
        // omitted, when the guide is disabled. The kit depends only on StarterKit.Enabled, so the
        // gear card can still be published with the guide off. Kit receives a null class here, so
        // every item with a positive count is listed along with its class name.
        var open = new
        {
            version = 1,
            settingsTab = true,
            guide = configuration.GuideEnabled,
            newCharacterMaxLevel = configuration.NewCharacterMaxLevel,
            steps = configuration.GuideEnabled
                ? configuration.EnabledSteps().Select(s => new
                {
                    id = s.Id,
                    kind = s.Kind,
                    titleEn = s.TitleEn,
                    titleVi = s.TitleVi,
                    hintEn = s.HintEn,
                    hintVi = s.HintVi,
                    target = Math.Max(1, s.Target),
                    optional = s.Optional,
                    reward = Reward(s.Reward, itemName),
                }).ToList()
                : null,
            finalReward = configuration.GuideEnabled ? Reward(configuration.FinalReward, itemName) : null,
            // The starter gear card body, listing the items of every class.
            kit = configuration.StarterKit.Enabled ? Kit(configuration.StarterKit, null, itemName, classes) : null,
        };

        return JsonSerializer.Serialize(open, Options);
    }

    /// <summary>
    /// Any status value not listed, including a default one, maps to "none".
    /// </summary>
    private static string StatusName(OnboardingStatus status) => status switch
    {
        OnboardingStatus.Active => "active",
        OnboardingStatus.Done => "done",
        OnboardingStatus.Skipped => "skipped",
        _ => "none",
    };

    /// <summary>
    /// <paramref name="itemName"/> and <paramref name="classes"/> resolve display
    /// names for the public configuration.
    /// <paramref name="classNumber"/> narrows the items to one character class.
    /// </summary>
    private static object Kit(StarterKitConfiguration kit, int? classNumber, Func<short, short, string>? itemName, IReadOnlyList<(int ClassNumber, string Name)>? classes = null) => new
    {
        perAccount = kit.PerAccount,
        zen = kit.ZenEnabled ? kit.Zen : 0,
        coins = kit.CoinsEnabled ? kit.Coins : 0,
        coinType = kit.CoinType,
        points = kit.PointsEnabled ? kit.LevelUpPoints : 0,
        buffMinutes = kit.ExperienceBuff.Enabled ? kit.ExperienceBuff.Minutes : 0,
        buffName = kit.ExperienceBuff.Enabled ? itemName?.Invoke(kit.ExperienceBuff.ItemGroup, kit.ExperienceBuff.ItemNumber) : null,
        items = kit.ItemsEnabled ? (classNumber is { } playerClass ? OnboardingEngine.KitItemsOf(kit, playerClass) : kit.Items.Where(i => i.Count > 0).ToList()).Select(i => (object)new
        {
            // className is null for items meant for every class (ClassNumber -1). For a class that
            // is missing from classes, FirstOrDefault returns a default tuple whose Name is null,
            // so className is also null in that case. Zen, coins, points and buff minutes are
            // reported as 0 when their switch is off. Items are reported as an empty list when
            // ItemsEnabled is false.
            group = i.Group,
            number = i.Number,
            level = i.Level,
            count = i.Count,
            durability = i.Durability,
            skill = i.Skill,
            luck = i.Luck,
            optionLevel = i.OptionLevel,
            excellentOptions = i.ExcellentOptions,
            classNumber = i.ClassNumber,
            className = i.ClassNumber >= 0 ? classes?.FirstOrDefault(c => c.ClassNumber == i.ClassNumber).Name : null,
            name = itemName?.Invoke(i.Group, i.Number),
        }).ToList() : [],
    };

    /// <summary>An owed item with its options.</summary>
    private static object Item(StarterKitItem i) => new
    {
        group = i.Group,
        number = i.Number,
        level = i.Level,
        count = i.Count,
        durability = i.Durability,
        skill = i.Skill,
        luck = i.Luck,
        optionLevel = i.OptionLevel,
        excellentOptions = i.ExcellentOptions,
    };

    /// <summary>
    /// A descriptor only: <paramref name="itemName"/> resolves the catalogue
    /// name for the public configuration.
    /// </summary>
    private static object Reward(MissionReward reward, Func<short, short, string>? itemName = null) => new
    {
        zen = reward.Zen,
        coins = reward.Coins,
        coinType = reward.CoinType,
        items = reward.Items.Where(i => i.Count > 0).Select(i => new
        {
            group = i.Group,
            number = i.Number,
            level = i.Level,
            count = i.Count,
            name = itemName?.Invoke(i.Group, i.Number),
        }).ToList(),
    };
}
