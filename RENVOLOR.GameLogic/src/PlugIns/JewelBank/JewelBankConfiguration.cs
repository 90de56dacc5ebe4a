using System.ComponentModel.DataAnnotations;
using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.JewelBank;

/// <summary>
/// Configuration of the Jewel Bank: its fees, the state file, the jewel roster and the
/// <c>/clearmaster</c> command's price + behaviour. See <see cref="JewelBankPlugIn"/>.
/// </summary>
public sealed class JewelBankConfiguration
{
    /// <summary>
    /// Zen fee for a withdrawal. <c>0</c> = free (default).
    /// </summary>
    [Range(0, 100_000_000)]
    public int WithdrawZenFee { get; set; } = 0;

    /// <summary>
    /// Zen fee for a deposit. <c>0</c> = free (default).
    /// </summary>
    [Range(0, 100_000_000)]
    public int DepositZenFee { get; set; } = 0;

    /// <summary>
    /// State blob filename.
    /// </summary>
    [StringLength(260)]
    public string FileName { get; set; } = "renvolor-state.json";

    /// <summary>Master switch for the website.</summary>
    public bool AllowWebsite { get; set; } = true;

    /// <summary>
    /// Require the character to be in a safe zone for bank operations.
    /// </summary>
    public bool SafeZoneOnly { get; set; } = true;

    /// <summary>
    /// The configurable jewel roster. Each entry's <c>Group</c>/<c>Number</c> must match the
    /// jewel's item definition.
    /// </summary>
    public List<JewelBankEntryConfig> Jewels { get; set; } = DefaultJewels();

    /// <summary>
    /// Allow the <c>/clearmaster</c> command to refund the character's spent master tree points.
    /// </summary>
    public bool AllowClearMasterSkills { get; set; } = true;

    /// <summary>
    /// Zen charged per Clear Master refund. <c>0</c> = free.
    /// </summary>
    [Range(0, 2_000_000_000)]
    public int ClearMasterZen { get; set; } = 5_000_000;

    /// <summary>The coin type <see cref="ClearMasterCoins"/> is charged in.</summary>
    public CashShopCoinType ClearMasterCoinType { get; set; } = CashShopCoinType.Zen;

    /// <summary>
    /// Flat number of Coins charged per Clear Master refund (on top of <see cref="JewelBankConfiguration.ClearMasterZen"/>).
    /// </summary>
    [Range(0, 1_000_000)]
    public int ClearMasterCoins { get; set; } = 0;

    /// <summary>The default seven jewels.</summary>
    public static List<JewelBankEntryConfig> DefaultJewels()
    {
        // A new list is built on each call, so configuration instances never share or mutate one
        // roster. Each Group/Number pair must match the jewel's item definition or the bank will
        // address the wrong item. Keys are distinct lowercase identifiers.
        return
        [
            new JewelBankEntryConfig { Key = "bless",    NameEn = "Jewel of Bless",    NameVi = "Ngọc Ước Nguyện",  Group = 14, Number = 13, Enabled = true, MaxCapacity = 10000 },
            new JewelBankEntryConfig { Key = "soul",     NameEn = "Jewel of Soul",     NameVi = "Ngọc Tâm Linh",    Group = 14, Number = 14, Enabled = true, MaxCapacity = 10000 },
            new JewelBankEntryConfig { Key = "life",     NameEn = "Jewel of Life",     NameVi = "Ngọc Sinh Mệnh",   Group = 14, Number = 16, Enabled = true, MaxCapacity = 10000 },
            new JewelBankEntryConfig { Key = "creation", NameEn = "Jewel of Creation", NameVi = "Ngọc Sáng Tạo",    Group = 14, Number = 22, Enabled = true, MaxCapacity = 10000 },
            new JewelBankEntryConfig { Key = "chaos",    NameEn = "Jewel of Chaos",    NameVi = "Ngọc Hỗn Nguyên",  Group = 12, Number = 15, Enabled = true, MaxCapacity = 10000 },
            new JewelBankEntryConfig { Key = "harmony",  NameEn = "Jewel of Harmony",  NameVi = "Đá Tạo Hóa",       Group = 14, Number = 42, Enabled = true, MaxCapacity = 10000 },
            new JewelBankEntryConfig { Key = "guardian", NameEn = "Jewel of Guardian", NameVi = "Ngọc Hộ Mệnh",    Group = 14, Number = 31, Enabled = true, MaxCapacity = 10000 },
        ];
    }
}
