using RENVOLOR.DataModel.Configuration;
using System.Collections.Generic;

namespace RENVOLOR.GameLogic.PlugIns.S6Events;

/// <summary>
/// Configuration model for the S6 event package:
/// Arena (LMS), Sakura (Cherry Blossom), Lucky Coin, Loren Deep (Atlans), Mining, Mu Rummy and X-Mas Gift.
/// </summary>
public sealed class S6EventsConfiguration
{
    /// <summary>Global enable of the whole package.</summary>
    public bool Enabled { get; set; } = false;

    /// <summary>Time zone used to evaluate daily events.</summary>
    public string TimeZone { get; set; } = "S.E. Asia Standard Time";

    /// <summary>
    /// This has no default and stays null unless it is set.
    /// </summary>
    public string FileName { get; set; }

    // -------- LMS (Last Man Standing / Arena) --------
    public bool LmsEnabled { get; set; } = true;

    /// <summary>Times of day (HH:mm) at which a match is opened. E.g. 12:00, 20:00.</summary>
    public List<string> LmsDailyTimes { get; set; } = new() { "12:00", "20:00" };

    /// <summary>How long registration stays open before the fight begins (minutes).</summary>
    public int LmsRegistrationMinutes { get; set; } = 5;

    /// <summary>Fight duration in minutes; the match auto-ends when the timer expires.</summary>
    public int LmsDurationMinutes { get; set; } = 15;

    /// <summary>Minimum players required to actually start a match (otherwise cancelled and fee refunded).</summary>
    public int LmsMinPlayers { get; set; } = 2;

    /// <summary>Minimum character level required to register.</summary>
    public int LmsMinLevel { get; set; } = 50;

    /// <summary>Entry fee in zen (0 = free).</summary>
    public int LmsEntryFeeZen { get; set; } = 0;

    /// <summary>
    /// Arena and return positions are byte coordinates, so each must stay within 0 to 255.
    /// </summary>
    public short LmsArenaMapNumber { get; set; } = (short)RENVOLOR.Primitives.GameMaps.DevilSquare;
    public byte LmsArenaX { get; set; } = 128;
    public byte LmsArenaY { get; set; } = 128;

    public short LmsReturnMapNumber { get; set; } = (short)RENVOLOR.Primitives.GameMaps.Noria;
    public byte LmsReturnX { get; set; } = 125;
    public byte LmsReturnY { get; set; } = 125;

    /// <summary>Reward coin type granted to the winner.</summary>
    public CashShopCoinType LmsRewardCoinType { get; set; } = CashShopCoinType.Wcoin;
    public int LmsRewardCoins { get; set; } = 1000;
    public uint LmsRewardZen { get; set; } = 0;
    /// <summary>
    /// The Mu Rummy consolation also uses -1 as its group value for a reward that carries Zen only.
    /// </summary>
    public int LmsRewardItemGroup { get; set; } = -1;
    public short LmsRewardItemNumber { get; set; } = 0;
    public byte LmsRewardItemLevel { get; set; } = 0;
    public int LmsRewardItemCount { get; set; } = 1;

    // -------- PSE: Sakura (Cherry Blossom) --------
    public bool CherryBlossomEnabled { get; set; } = false;
    public short CherryBlossomNpcNumber { get; set; } = 883;
    public int CherryBlossomItemGroup { get; set; } = 14;
    public short CherryBlossomItemNumber { get; set; } = 84;
    /// <summary>
    /// Each instance calls the factory, so every configuration gets its own tier list rather than a
    /// shared one.
    /// </summary>
    public List<S6ExchangeTier> CherryBlossomTiers { get; set; } = CreateDefaultCherryBlossomTiers();

    // -------- PSE: Lucky Coin --------
    public bool LuckyCoinEnabled { get; set; } = false;
    public short LuckyCoinNpcNumber { get; set; } = 868;
    public int LuckyCoinItemGroup { get; set; } = 14;
    public short LuckyCoinItemNumber { get; set; } = 83;
    public List<S6ExchangeTier> LuckyCoinTiers { get; set; } = CreateDefaultLuckyCoinTiers();

    // -------- PSE: Loren Deep (Atlans) --------
    public bool LorenDeepEnabled { get; set; } = false;
    /// <summary>
    /// Uses the same HH:mm format as LmsDailyTimes.
    /// </summary>
    public List<string> LorenDeepDailyTimes { get; set; } = new() { "14:00" };
    public int LorenDeepDurationMinutes { get; set; } = 30;
    public short LorenDeepMapNumber { get; set; } = (short)RENVOLOR.Primitives.GameMaps.Atlans;
    // Common Assault vs special raid weight.
    public int LorenDeepCommonAssaultWeight { get; set; } = 70;
    /// <summary>
    /// These are relative weights. 70 and 30 sum to 100, so they read directly as a 70/30 split.
    /// </summary>
    public int LorenDeepSpecialRaidWeight { get; set; } = 30;

    // -------- PSE: Mining System (Khai Khoáng) --------
    public bool MiningEnabled { get; set; } = false;
    public int MiningChanceDenominator { get; set; } = 10000;
    /// <summary>Small hammer success rates for stages 1-5.</summary>
    public List<int> MiningSmallRates { get; set; } = new() { 4000, 2000, 1000, 700, 400 };
    /// <summary>Medium hammer success rates for stages 1-5.</summary>
    public List<int> MiningMediumRates { get; set; } = new() { 4500, 2700, 1400, 900, 600 };
    /// <summary>Large hammer success rates for stages 1-5.</summary>
    public List<int> MiningLargeRates { get; set; } = new() { 5000, 3500, 2300, 1400, 800 };
    /// <summary>Pandora's Jackpot rates per hammer: 0: Small, 1: Medium, 2: Large.</summary>
    public List<int> MiningPandoraRates { get; set; } = new() { 1800, 3600, 5400 };
    public int MiningRepairMaxDurability { get; set; } = 255;

    // -------- PSE: Mu Rummy Card Game --------
    public bool MuRummyEnabled { get; set; } = false;
    /// <summary>
    /// The rate is out of 10,000, so the default of 1 is a 0.01% chance.
    /// </summary>
    public int MuRummyCardPieceDropRatePer10k { get; set; } = 1;
    public int MuRummyRequiredPieces { get; set; } = 3;
    /// <summary>
    /// Used as ResolveReward's firstScore and secondScore, these values give Zen below 120, the
    /// second tier at 120 to 299 and the first tier from 300.
    /// </summary>
    public int MuRummyRewardScoreFirst { get; set; } = 120;
    public int MuRummyRewardScoreSecond { get; set; } = 300;
    
    // -------- X-Mas Gift Event --------
    public bool XMasEnabled { get; set; } = false;
    public int XMasBuffDurationSeconds { get; set; } = 10800; // 3 hours
    public int XMasMinReset { get; set; } = 200;
    public int XMasGiftCooldownMinutes { get; set; } = 1;

    /// <summary>Default exchange tiers for Sakura (Cherry Blossom) event.</summary>
    public static List<S6ExchangeTier> CreateDefaultCherryBlossomTiers() => new()
    {
        // Tier 1
        new S6ExchangeTier
        {
            // Tiers are listed by ascending RequiredCount. The two entries below have equal
            // weights, so each is equally likely.
            RequiredCount = 10,
            LabelEn = "10 Branches (Wine / Rice Cake / Zen)",
            LabelVi = "10 Cành Đào (Rượu / Bánh / Zen)",
            Rewards = new()
            {
                new S6ExchangeRewardEntry { Weight = 50, NameEn = "Cherry Blossom Wine + 500k Zen", NameVi = "Rượu Hoa Đào + 500k Zen", Zen = 500000u, ItemGroup = 14, ItemNumber = 85, ItemCount = 1 },
                new S6ExchangeRewardEntry { Weight = 50, NameEn = "Cherry Blossom Rice Cake + 500k Zen", NameVi = "Bánh Chưng Hoa Đào + 500k Zen", Zen = 500000u, ItemGroup = 14, ItemNumber = 86, ItemCount = 1 }
            }
        },
        // Tier 2
        new S6ExchangeTier
        {
            RequiredCount = 50,
            LabelEn = "50 Branches (Flower Petal + 20 WCoinC)",
            LabelVi = "50 Cành Đào (Cánh Hoa Đào + 20 WCoinC)",
            Rewards = new()
            {
                new S6ExchangeRewardEntry { Weight = 100, NameEn = "Cherry Blossom Flower Petal + 20 WCoinC", NameVi = "Cánh Hoa Đào + 20 WCoinC", Coins = 20, CoinType = CashShopCoinType.Wcoin, ItemGroup = 14, ItemNumber = 87, ItemCount = 1 }
            }
        },
        // Tier 3
        new S6ExchangeTier
        {
            RequiredCount = 255,
            LabelEn = "255 Branches (Grand Jewel / 100 WCoinC)",
            LabelVi = "255 Cành Đào (Ngọc Quý / 100 WCoinC)",
            Rewards = new()
            {
                new S6ExchangeRewardEntry { Weight = 60, NameEn = "Jewel of Soul + 100 WCoinC", NameVi = "Ngọc Tâm Linh + 100 WCoinC", Coins = 100, CoinType = CashShopCoinType.Wcoin, ItemGroup = 14, ItemNumber = 14, ItemCount = 1 },
                new S6ExchangeRewardEntry { Weight = 40, NameEn = "Jewel of Life + 100 WCoinC", NameVi = "Ngọc Sinh Mệnh + 100 WCoinC", Coins = 100, CoinType = CashShopCoinType.Wcoin, ItemGroup = 14, ItemNumber = 16, ItemCount = 1 }
            }
        }
    };

    /// <summary>Default exchange tiers for Lucky Coin event.</summary>
    public static List<S6ExchangeTier> CreateDefaultLuckyCoinTiers() => new()
    {
        // Tier 1
        new S6ExchangeTier
        {
            // Each tier here has a single entry with weight 100, so its reward is fixed.
            RequiredCount = 10,
            LabelEn = "10 Lucky Coins (1M Zen + 10 WCoinC)",
            LabelVi = "10 Xu May Mắn (1M Zen + 10 WCoinC)",
            Rewards = new()
            {
                new S6ExchangeRewardEntry { Weight = 100, NameEn = "1,000,000 Zen + 10 WCoinC", NameVi = "1,000,000 Zen + 10 WCoinC", Zen = 1000000u, Coins = 10, CoinType = CashShopCoinType.Wcoin }
            }
        },
        // Tier 2
        new S6ExchangeTier
        {
            RequiredCount = 20,
            LabelEn = "20 Lucky Coins (Jewel of Bless + 25 WCoinC)",
            LabelVi = "20 Xu May Mắn (Ngọc Ước Nguyện + 25 WCoinC)",
            Rewards = new()
            {
                new S6ExchangeRewardEntry { Weight = 100, NameEn = "Jewel of Bless + 25 WCoinC", NameVi = "Ngọc Ước Nguyện + 25 WCoinC", Coins = 25, CoinType = CashShopCoinType.Wcoin, ItemGroup = 14, ItemNumber = 13, ItemCount = 1 }
            }
        },
        // Tier 3
        new S6ExchangeTier
        {
            RequiredCount = 30,
            LabelEn = "30 Lucky Coins (Jewel of Creation + 60 WCoinC)",
            LabelVi = "30 Xu May Mắn (Ngọc Sáng Tạo + 60 WCoinC)",
            Rewards = new()
            {
                new S6ExchangeRewardEntry { Weight = 100, NameEn = "Jewel of Creation + 60 WCoinC", NameVi = "Ngọc Sáng Tạo + 60 WCoinC", Coins = 60, CoinType = CashShopCoinType.Wcoin, ItemGroup = 14, ItemNumber = 22, ItemCount = 1 }
            }
        }
    };
}
