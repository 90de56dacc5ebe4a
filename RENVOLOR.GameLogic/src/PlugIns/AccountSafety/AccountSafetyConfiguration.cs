using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.AccountSafety;

/// <summary>
/// Configures access PIN protection, item locks and account history.
/// </summary>
public class AccountSafetyConfiguration
{
    /// <summary>
    /// Require the access PIN for items at or above
    /// <see cref="ValuableMinimumLevel"/>.
    /// </summary>
    public bool RequireForValuableItems { get; set; }

    /// <summary>Minutes the access PIN stays unlocked after a successful entry.</summary>
    [Range(0, 1440)]
    public int UnlockedMinutes { get; set; }

    /// <summary>Require the access PIN for warehouse/vault transfers.</summary>
    public bool RequireForVault { get; set; } = true;

    /// <summary>Require the access PIN for player-to-player item trading.</summary>
    public bool RequireForTrade { get; set; } = true;

    /// <summary>Require the access PIN for starting a personal store.</summary>
    public bool RequireForPersonalStore { get; set; } = true;

    /// <summary>Lowest item upgrade/harmony level treated as valuable.</summary>
    [Range(0, 15)]
    public int ValuableMinimumLevel { get; set; } = 9;
    /// <summary>Failed attempts allowed before the access PIN is locked.</summary>
    [Range(1, 100)]
    public int MaxWrongTries { get; set; } = 5;
    /// <summary>How long the access PIN remains locked after too many failures.</summary>
    [Range(1, 10_080)]
    public int LockoutMinutes { get; set; } = 30;

    /// <summary>Allow account owners to change their vault PIN from the website.</summary>
    public bool AllowWebsitePinChange { get; set; } = true;

    /// <summary>Master switch for per-item soft locks.</summary>
    public bool ItemLockEnabled { get; set; } = true;

    /// <summary>Minimum hours between unlock requests.</summary>
    [Range(0, 720)]
    public int UnlockWaitHours { get; set; } = 24;

    /// <summary>Maximum soft-locked items per account.</summary>
    [Range(1, 1_000)]
    public int MaxLockedItems { get; set; } = 100;

    /// <summary>Days of login entries to keep in the login history.</summary>
    [Range(1, 3650)]
    public int LoginHistoryDays { get; set; } = 30;

    /// <summary>Most recent sign-ins shown in the login history.</summary>
    [Range(1, 500)]
    public int LoginsShown { get; set; } = 20;

    /// <summary>Flag the first sign-in from an IP not previously seen on the account.</summary>
    public bool NotifyNewAddress { get; set; } = true;

    /// <summary>Days of trade history served to the website.</summary>
    [Range(1, 3650)]
    public int TradeHistoryDays { get; set; } = 90;

    /// <summary>Most recent trades shown per account.</summary>
    [Range(1, 500)]
    public int TradesShown { get; set; } = 20;

    /// <summary>IANA time zone used for displayed dates.</summary>
    [StringLength(64)]
    public string TimeZone { get; set; } = "Australia/Sydney";

    /// <summary>Optional filename for additional account-safety state.</summary>
    [StringLength(260)]
    public string FileName { get; set; } = "../save/account-safety.json";
}
