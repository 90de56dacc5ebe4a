/*
 * Holds the onboarding guide's settings and their defaults: an ordered list of step definitions, a
 * final reward for finishing the guide, a starter kit and the path of the state file. Each step
 * has a kind, a target count, a title and hint in English and Vietnamese, and a reward.
 * CreateDefaultSteps builds the default steps with the Zen and Item helpers, which turn plain
 * numbers into MissionReward and MissionItemReward objects. EnabledSteps narrows Steps to the
 * steps that are switched on and have a usable Id. The Range and StringLength attributes limit the
 * level cap to 0–1000 and the file name to 260 characters.
 */
using RENVOLOR.GameLogic.PlugIns.Missions;
using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.Onboarding;

/// <summary>
/// Onboarding configuration: the guide's steps, their rewards, the final reward, the starter kit and the
/// file the per-character state is kept in.
/// </summary>
public class OnboardingConfiguration
{
    public bool GuideEnabled { get; set; } = true;

    /// <summary>Players above this level skip the automatic start.</summary>
    [Range(0, 1000)] public int NewCharacterMaxLevel { get; set; } = 10;

    /// <summary>
    /// The initializer calls CreateDefaultSteps for each new configuration, so every instance
    /// starts with its own list rather than a shared one.
    /// </summary>
    public ICollection<OnboardingStep> Steps { get; set; } = CreateDefaultSteps();

    /// <summary>
    /// Builds a new list on every call. The first ten entries leave Enabled unset. Four of them,
    /// the skill, missions, party and cash-shop steps, are marked Optional. The last two entries
    /// set Enabled to false. Order in the list is the order written here.
    /// </summary>
    public static List<OnboardingStep> CreateDefaultSteps() =>
    [
        new()
        {
            // What Target counts depends on Kind. Here it is one conversation, for the kill step
            // it is 10 monsters, and for ReachLevel it is the level itself, for example 5 or 20.
            // The use-potion step also narrows UseItem to ItemGroup 14.
            Id = "talk-merchant", Kind = OnboardingStepKind.TalkToNpc, Target = 1,
            TitleEn = "Talk to a merchant", TitleVi = "Nói chuyện với một thương nhân",
            HintEn = "Click an NPC in town; the arrow points to the nearest merchant. Merchants sell potions, weapons and armour.",
            HintVi = "Bấm vào một NPC trong thành; mũi tên chỉ tới thương nhân gần nhất. Thương nhân bán bình máu, vũ khí và giáp.",
            Reward = Zen(10_000),
        },
        new()
        {
            Id = "kill-10", Kind = OnboardingStepKind.KillMonsters, Target = 10,
            TitleEn = "Defeat 10 monsters", TitleVi = "Hạ gục 10 quái vật",
            HintEn = "Walk out of town and click a monster to attack it. Keep clicking to keep fighting.",
            HintVi = "Đi ra khỏi thành và bấm vào quái vật để tấn công. Bấm tiếp để tiếp tục đánh.",
            Reward = Zen(20_000, 0, Item(14, 1, 2)),
        },
        new()
        {
            Id = "use-potion", Kind = OnboardingStepKind.UseItem, Target = 1, ItemGroup = 14,
            TitleEn = "Drink a potion", TitleVi = "Uống một bình thuốc",
            HintEn = "Right-click a potion in your bag (I), or press Q, W, E or R.",
            HintVi = "Bấm chuột phải vào bình thuốc trong túi đồ (I), hoặc nhấn Q, W, E hay R.",
            Reward = Zen(10_000),
        },
        new()
        {
            Id = "level-5", Kind = OnboardingStepKind.ReachLevel, Target = 5,
            TitleEn = "Reach level 5", TitleVi = "Đạt cấp 5",
            HintEn = "Defeat monsters to gain experience.", HintVi = "Hạ gục quái vật để nhận kinh nghiệm.",
            Reward = Zen(30_000, 5),
        },
        new()
        {
            Id = "add-points", Kind = OnboardingStepKind.AddStatPoints, Target = 5,
            TitleEn = "Add 5 stat points", TitleVi = "Cộng 5 điểm",
            HintEn = "Open the character window (C) and click + next to a stat.",
            HintVi = "Mở cửa sổ nhân vật (C) và bấm + bên cạnh một chỉ số.",
            Reward = Zen(20_000),
        },
        new()
        {
            Id = "use-skill", Kind = OnboardingStepKind.UseSkill, Target = 3, Optional = true,
            TitleEn = "Hit monsters 3 times with a skill", TitleVi = "Dùng kỹ năng đánh quái 3 lần",
            HintEn = "Put a skill on the keys 1-5, choose it and right-click a monster.",
            HintVi = "Gán kỹ năng vào phím 1-5, chọn nó rồi bấm chuột phải vào quái vật.",
            Reward = Zen(20_000),
        },
        new()
        {
            Id = "open-missions", Kind = OnboardingStepKind.OpenMissions, Target = 1, Optional = true,
            TitleEn = "Look at the daily missions", TitleVi = "Xem nhiệm vụ hằng ngày",
            HintEn = "Press J: daily and weekly missions give zen, items and coins.",
            HintVi = "Nhấn J: nhiệm vụ hằng ngày và hằng tuần cho Zen, vật phẩm và xu.",
            Reward = Zen(10_000, 5),
        },
        new()
        {
            Id = "join-party", Kind = OnboardingStepKind.JoinParty, Target = 1, Optional = true,
            TitleEn = "Join a party", TitleVi = "Vào một tổ đội",
            HintEn = "Press P, or click another player and ask them to party. Hunting together gives more experience.",
            HintVi = "Nhấn P, hoặc bấm vào người chơi khác để mời vào tổ đội. Săn cùng nhau được nhiều kinh nghiệm hơn.",
            Reward = Zen(20_000, 5),
        },
        new()
        {
            Id = "level-20", Kind = OnboardingStepKind.ReachLevel, Target = 20,
            TitleEn = "Reach level 20", TitleVi = "Đạt cấp 20",
            HintEn = "Hunt stronger monsters a little further from town.",
            HintVi = "Săn quái mạnh hơn ở xa thành hơn một chút.",
            Reward = Zen(50_000, 10),
        },
        new()
        {
            Id = "open-cash-shop", Kind = OnboardingStepKind.OpenCashShop, Target = 1, Optional = true,
            TitleEn = "Open the cash shop", TitleVi = "Mở cửa hàng xu",
            HintEn = "Press X in town. Coins come from missions, events, bosses and playing time.",
            HintVi = "Nhấn X trong thành. Xu có từ nhiệm vụ, sự kiện, boss và thời gian chơi.",
            Reward = Zen(10_000),
        },

        // Not enabled by default.
        new()
        {
            Id = "walk-fountain", Enabled = false, Kind = OnboardingStepKind.WalkTo,
            MapNumber = (short)InvasionEvents.InvasionMaps.Lorencia, X = 135, Y = 128, Radius = 5,
            TitleEn = "Walk to the fountain of Lorencia", TitleVi = "Đi tới đài phun nước ở Lorencia",
            HintEn = "Follow the arrow.", HintVi = "Đi theo mũi tên.",
            Reward = Zen(5_000),
        },
        new()
        {
            Id = "enter-noria", Enabled = false, Kind = OnboardingStepKind.EnterMap, MapNumber = (short)InvasionEvents.InvasionMaps.Noria,
            TitleEn = "Visit Noria", TitleVi = "Ghé thăm Noria",
            HintEn = "Press M and choose Noria.", HintVi = "Nhấn M và chọn Noria.",
            Reward = Zen(5_000),
        },
    ];

    /// <summary>
    /// This is lazily evaluated and rereads Steps on each enumeration. It drops any step with
    /// Enabled false or a null, empty or whitespace Id. With the defaults, it removes the
    /// walk-fountain and enter-noria entries, which are disabled.
    /// </summary>
    public IEnumerable<OnboardingStep> EnabledSteps() => Steps.Where(s => s.Enabled && !string.IsNullOrWhiteSpace(s.Id));

    /// <summary>Reward for finishing the whole guide.</summary>
    public MissionReward FinalReward { get; set; } = new()
    {
        Zen = 200_000,
        Coins = 50,
        Items = [new() { Group = 14, Number = 13, Count = 1 }],
    };

    public StarterKitConfiguration StarterKit { get; set; } = new();

    /// <summary>
    /// This is a relative path. The 260-character limit comes from the StringLength attribute.
    /// </summary>
    [StringLength(260)] public string FileName { get; set; } = "../save/onboarding.json";

    /// <summary>
    /// The params array is copied into a new list. When no items are passed, Items is an empty
    /// list, not null. For example, Zen(30_000, 5) gives 30,000 zen, 5 coins and no items.
    /// </summary>
    internal static MissionReward Zen(int zen, int coins = 0, params MissionItemReward[] items) =>
        new() { Zen = zen, Coins = coins, Items = items.ToList() };

    /// <summary>
    /// When count is omitted it is 1. For example, Item(14, 1, 2) gives Group 14, Number 1 and
    /// Count 2.
    /// </summary>
    internal static MissionItemReward Item(short group, short number, int count = 1) =>
        new() { Group = group, Number = number, Count = count };
}
