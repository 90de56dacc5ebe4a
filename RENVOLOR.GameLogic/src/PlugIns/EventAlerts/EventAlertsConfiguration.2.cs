using System.ComponentModel.DataAnnotations;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.EventAlerts;

/// <summary>
/// Configuration for proactive event/boss alerts: browser Web Push (Notification
/// Only, host-generated VAPID keys) and optional Discord channel webhook.
/// Disabled by default until a network admin enables it in Plug-In Services.
/// </summary>
public sealed class EventAlertsConfiguration
{
    /// <summary>Master switch. Default false (strictly opt-in).</summary>
    [Display(Name = "Enabled")]
    public bool Enabled { get; set; } = false;

    /// <summary>
    /// Optional Discord channel-webhook URL. When set, alerts also post to that
    /// Discord channel; when empty, push-only.
    /// </summary>
    [Display(Name = "Discord Webhook URL")]
    public string? DiscordWebhookUrl { get; set; } = null;

    /// <summary>Notification language for Discord webhook: "en", "vi", or "both". Default "both".</summary>
    [Display(Name = "Discord Language")]
    public string DiscordLanguage { get; set; } = "both";

    /// <summary>
    /// VAPID public key (base64url, uncompressed P-256 — what <c>atob</c> in the
    /// browser detects as the applicationServerKey). When blank, the host
    /// auto-generates and persists a keypair on first run.
    /// </summary>
    [Display(Name = "VAPID Public Key")]
    public string? VapidPublicKey { get; set; } = null;

    /// <summary>
    /// VAPID private key (base64url raw 32-byte P-256 scalar). When blank, the
    /// host auto-generates and persists a keypair on first run.
    /// </summary>
    [Display(Name = "VAPID Private Key")]
    public string? VapidPrivateKey { get; set; } = null;

    /// <summary>Contact for the sub claim, e.g. "mailto:admin@example.com".</summary>
    [Display(Name = "VAPID Subject")]
    public string VapidSubject { get; set; } = "mailto:renvolor@localhost";

    /// <summary>Minutes before scheduled start for "starting soon" notices (0-30, default 5).</summary>
    [Display(Name = "Lead Time Minutes")]
    public int LeadTimeMinutes { get; set; } = 5;

    /// <summary>Whether to also notify at the actual start moment, not just the soon reminder. Default true.</summary>
    [Display(Name = "Remind At Start")]
    public bool RemindAtStart { get; set; } = true;

    /// <summary>Optional override for the state-store file holding the EventAlerts section.</summary>
    [Display(Name = "File Name")]
    public string? FileName { get; set; } = null;

    /// <summary>
    /// The alert categories offered to subscribers. Empty by default, so none are offered until
    /// they are configured.
    /// </summary>
    [Display(Name = "Available Alert Categories")]
    public List<string> AvailableCategories { get; set; } = [];
}
