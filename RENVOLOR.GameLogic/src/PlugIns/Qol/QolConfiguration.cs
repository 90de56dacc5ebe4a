using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.Qol;

/// <summary>Persisted settings for QoL player commands.</summary>
public sealed class QolConfiguration
{
    /// <summary>When false, <c>/requests</c>, <c>/srvinfo</c>, and <c>/mine</c> are ignored (plug-in may still be loaded).</summary>
    public bool Enabled { get; set; }

    /// <summary>Shared state store file. A temporary file is used when null or empty.</summary>
    public string? FileName { get; set; }

    /// <summary>Whether players may use <c>/requests on|off</c> to block incoming trade/party/duel.</summary>
    public bool RequestsToggleEnabled { get; set; } = true;

    /// <summary>Whether <c>/srvinfo</c> shows live server rates and coin balances.</summary>
    public bool ServerInfoEnabled { get; set; } = true;

    /// <summary>Whether <c>/mine</c> excavation is active.</summary>
    public bool MiningEnabled { get; set; } = true;

    /// <summary>
    /// The plug-in clamps this to 1..3600 again when reading it, so an unvalidated value still
    /// gives at least one second.
    /// </summary>
    [Range(1, 3600)]
    public int MiningCooldownSeconds { get; set; } = 45;

    /// <summary>Negative means no pick is required.</summary>
    public int MiningRequiredItemGroup { get; set; } = 14;
    /// <summary>
    /// Checked only when MiningRequiredItemGroup is non-negative. The matching inventory item must
    /// also have durability above zero, and mining never consumes it.
    /// </summary>
    public short MiningRequiredItemNumber { get; set; } = 26;

    /// <summary>Map numbers where excavation is allowed. If empty, any map is valid.</summary>
    public List<short> MiningAllowedMapNumbers { get; set; } = [];

    /// <summary>Weighted reward table.</summary>
    public List<MiningRewardEntry> MiningRewards { get; set; } =
    [
        new() { Weight = 55, NameEn = "Small Gold Ore (50,000 Zen)", NameVi = "Quặng Vàng Nhỏ (50,000 Zen)", Zen = 50_000 },
        new() { Weight = 20, NameEn = "Rich Ore Vein (200,000 Zen)", NameVi = "Mạch Quặng Lớn (200,000 Zen)", Zen = 200_000 },
        new() { Weight = 10, NameEn = "Jewel of Chaos", NameVi = "Ngọc Hỗn Nguyên (Chaos)", ItemGroup = 12, ItemNumber = 15 },
        new() { Weight = 8, NameEn = "Jewel of Bless", NameVi = "Ngọc Ước Nguyện (Bless)", ItemGroup = 14, ItemNumber = 13 },
        new() { Weight = 5, NameEn = "Jewel of Soul", NameVi = "Ngọc Tâm Linh (Soul)", ItemGroup = 14, ItemNumber = 14 },
        new() { Weight = 2, NameEn = "Jewel of Life", NameVi = "Ngọc Sinh Mệnh (Life)", ItemGroup = 14, ItemNumber = 16 }
    ];

    /// <summary>
    /// Builds new entry objects on each call, with the same values as the property default, so
    /// separate configurations never share or mutate the same entries.
    /// </summary>
    public static List<MiningRewardEntry> CreateDefaultMiningRewards() =>
    [
        new() { Weight = 55, NameEn = "Small Gold Ore (50,000 Zen)", NameVi = "Quặng Vàng Nhỏ (50,000 Zen)", Zen = 50_000 },
        new() { Weight = 20, NameEn = "Rich Ore Vein (200,000 Zen)", NameVi = "Mạch Quặng Lớn (200,000 Zen)", Zen = 200_000 },
        new() { Weight = 10, NameEn = "Jewel of Chaos", NameVi = "Ngọc Hỗn Nguyên (Chaos)", ItemGroup = 12, ItemNumber = 15 },
        new() { Weight = 8, NameEn = "Jewel of Bless", NameVi = "Ngọc Ước Nguyện (Bless)", ItemGroup = 14, ItemNumber = 13 },
        new() { Weight = 5, NameEn = "Jewel of Soul", NameVi = "Ngọc Tâm Linh (Soul)", ItemGroup = 14, ItemNumber = 14 },
        new() { Weight = 2, NameEn = "Jewel of Life", NameVi = "Ngọc Sinh Mệnh (Life)", ItemGroup = 14, ItemNumber = 16 }
    ];
}
