using RENVOLOR.DataModel.Configuration;

namespace RENVOLOR.GameLogic.PlugIns.BugReports;

/// <summary>
/// How much a server lets its players report, and how much a confirmed report
/// earns back.
///
/// <para>The daily limit exists because rewarding bug reports makes writing one
/// worth something, and then writing them is worth doing repeatedly. An account
/// that files the same complaint twenty times must not thereby buy twenty
/// rewards, so the number that can be submitted per account per day is a
/// setting, not a magic number.</para>
///
/// <para><see cref="RewardConfirmedBugs"/> pays the reporting account once the
/// owner has confirmed their report is a bug. It is off by default because the
/// point is to motivate _useful_ reports: paying for every typo invites
/// padding reports with nonsense, and the daily limit then exists to limit the
/// damage rather than to make every submission worth thinking about.</para>
/// </summary>
public sealed class BugReportsConfiguration
{
    public int DailyLimitPerAccount { get; set; } = 5;
    /// <summary>
    /// Also sent to the client as the page's maximum, so the screen and the server use the same
    /// number.
    /// </summary>
    public int MaxTextLength { get; set; } = 1000;

    /// <summary>
    /// Off unless set. A reward is paid only when this is on and RewardAmount is above zero.
    /// </summary>
    public bool RewardConfirmedBugs { get; set; }
    public int RewardAmount { get; set; } = 100;
    /// <summary>
    /// Left unset, this is the enum's default member.
    /// </summary>
    public CashShopCoinType RewardCoinType { get; set; }
    /// <summary>
    /// Off unless set. It governs both the Discord field and the hub message.
    /// </summary>
    public bool ShareCharacterNames { get; set; }

    /// <summary>
    /// Where admin-approved reports go. It is empty until the admin pastes
    /// their own link in: until then nothing is sent anywhere.
    /// </summary>
    public string DeveloperWebhookUrl { get; set; } = string.Empty;

    /// <summary>
    /// Whether the server reports crashes it recognises by itself. True by
    /// default because those reports carry no player text and no character
    /// detail, and a server that no longer reports its own regressions will
    /// not fix them. A host worried about what happens on this server turns it
    /// off here instead.
    /// </summary>
    public bool AutomaticReports { get; set; } = true;

    /// <summary>
    /// Per account, so that one account cannot exhaust the shared pool for
    /// everyone.
    /// </summary>
    public int AutomaticDailyLimitPerAccount { get; set; } = 20;

    /// <summary>
    /// The whole server: the bound that actually protects the shared report
    /// file from a flood.
    /// </summary>
    public int AutomaticDailyLimitPerServer { get; set; } = 1000;

    /// <summary>
    /// Changing this makes the next access open a different file; reports in the old file stay
    /// there and no longer appear.
    /// </summary>
    public string FileName { get; set; } = "renvolor-state.json";
}
