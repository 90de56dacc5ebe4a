using RENVOLOR.DataModel.Configuration;
namespace RENVOLOR.GameLogic.PlugIns.Vip;

/// <summary>
///     Server-side VIP packages and benefits. Disabled by
///     default; ordinary players do not receive extra experience, Zen or chat markers.
/// </summary>
public sealed class VipConfiguration
{
    public bool Enabled { get; set; }

    /// <summary>
    ///     Gets or sets whether a VIP marker is shown in front of the chat
    ///     messages of active VIP players.
    /// </summary>
    public bool ShowChatBadge { get; set; }

    /// <summary>Ordered from the lower plan to the premium plan.</summary>
    public List<VipLevel> Levels { get; set; } =
    [
        CreateLevel(
                    1,
                    "VIP Bronze",
                    "VIP Đồng",
                    10,
                    10,
                    5_000),
        CreateLevel(
                    2,
                    "VIP Silver",
                    "VIP Bạc",
                    20,
                    25,
                    10_000),
        CreateLevel(
                    3,
                    "VIP Gold",
                    "VIP Vàng",
                    30,
                    50,
                    15_000),
    ];

    /// <summary>
    /// One bonus sets both the experience and Zen percent. Thirty days cost 4 weeks and ninety days
    /// cost 11 weeks. Bronze at 5,000 gives 5,000 / 20,000 / 55,000.
    /// </summary>
    private static VipLevel CreateLevel(int id, string english, string vietnamese, int bonus,
                                        int dailyCoins, int weeklyPrice)
        => new()
        {
            Id = id,
            NameEn = english,
            NameVi = vietnamese,
            ExperiencePercent = bonus,
            ZenPercent = bonus,
            DailyCoins = dailyCoins,
            Offers =
            [
                new VipOffer(
                             7,
                             weeklyPrice),
                new VipOffer(
                             30,
                             weeklyPrice * 4),
                new VipOffer(
                             90,
                             weeklyPrice * 11),
            ],
        };
}
