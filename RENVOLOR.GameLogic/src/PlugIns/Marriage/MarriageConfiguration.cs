using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.Marriage;

/// <summary>
/// Marriage ceremonies, spouse warps, shared couple title and the duo stat bonus.
/// </summary>
public sealed class MarriageConfiguration
{
    /// <summary>
    /// Name or path of the state file.
    /// </summary>
    [StringLength(260)]
    public string FileName { get; set; } = "renvolor-state.json";

    /// <summary>
    /// Level checked for the marriage; 1 to 400.
    /// </summary>
    [Range(1, 400)]
    public int MinimumLevel { get; set; } = 100;

    /// <summary>The ceremony must happen at the configured ceremony spot.</summary>
    public bool RequireCeremonyLocation { get; set; } = true;

    /// <summary>
    /// Stored as short but limited to the byte range.
    /// </summary>
    [Range(0, 255)]
    public short CeremonyMapNumber { get; set; } = 2;

    [Range(0, 255)]
    public byte CeremonyX { get; set; } = 210;

    [Range(0, 255)]
    public byte CeremonyY { get; set; } = 23;

    /// <summary>
    /// Distance from (CeremonyX, CeremonyY) that still counts as the ceremony spot.
    /// </summary>
    [Range(2, 60)]
    public int CeremonyRadius { get; set; } = 18;

    /// <summary>Zen charged when the ceremony takes place.</summary>
    [Range(0, 2_000_000_000)]
    public int CeremonyZenCost { get; set; } = 1_000_000;

    /// <summary>Allow a per-couple title chosen by either spouse.</summary>
    public bool AllowCustomTitle { get; set; } = true;

    /// <summary>
    /// {spouse} is the placeholder; the 48-character limit applies to the template, not the
    /// expanded title.
    /// </summary>
    [StringLength(48)]
    public string DefaultTitleEn { get; set; } = "Heart of {spouse}";

    [StringLength(48)]
    public string DefaultTitleVi { get; set; } = "Phu thê cùng {spouse}";

    /// <summary>Percent bonus to monster experience for couples (0 disables).</summary>
    [Range(0, 100)]
    public int CoupleExpBonusPercent { get; set; } = 10;

    /// <summary>Flat defense bonus for couples (0 disables).</summary>
    [Range(0, 500)]
    public int CoupleDefenseBonus { get; set; } = 15;

    /// <summary>Zen charged for a divorce.</summary>
    [Range(0, 2_000_000_000)]
    public int DivorceZenFee { get; set; } = 2_000_000;

    /// <summary>
    /// Hours before marrying again; the maximum of 720 is 30 days.
    /// </summary>
    [Range(0, 720)]
    public int RemarryCooldownHours { get; set; } = 24;

    public bool AllowSpouseWarp { get; set; } = true;
}
