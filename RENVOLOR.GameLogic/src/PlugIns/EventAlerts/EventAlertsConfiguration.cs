/*
 * Holds the settings of the event alerts plug-in, each property labelled through a Display
 * attribute, and defines a record for one alert that could be sent. The VAPID values, Discord
 * webhook and category list configure where alerts go.
 */
using System.ComponentModel.DataAnnotations;

namespace RENVOLOR.GameLogic.PlugIns.EventAlerts;

public sealed class EventAlertsConfiguration
{
    [Display(Name = "Enabled")]
    public bool Enabled { get; set; }

    [Display(Name = "State File")]
    public string FileName { get; set; } = "SimpleEventAlertsState.json";

    [Display(Name = "Lead Time (Minutes)")]
    public int LeadTimeMinutes { get; set; } = 10;

    [Display(Name = "Alert at Start")]
    public bool RemindAtStart { get; set; } = true;

    /// <summary>
    /// Subject, public key and private key together form the VAPID identification that a web push
    /// sender presents.
    /// </summary>
    [Display(Name = "VAPID Subject")]
    public string VapidSubject { get; set; } = "mailto:admin@example.com";

    [Display(Name = "VAPID Public Key")]
    public string VapidPublicKey { get; set; } = "";

    [Display(Name = "VAPID Private Key")]
    public string VapidPrivateKey { get; set; } = "";

    [Display(Name = "Discord Webhook URL")]
    public string DiscordWebhookUrl { get; set; } = "";

    [Display(Name = "Discord Language")]
    public string DiscordLanguage { get; set; } = "en";

    [Display(Name = "Available Alert Categories")]
    public List<string> AvailableCategories { get; set; } = [];
}

/// <summary>
/// Each candidate carries its keys plus a title and body in both En and Vi forms.
/// </summary>
public sealed record EventAlertCandidate(string SentKey, string CategoryKey, string TitleEn, string TitleVi, string BodyEn, string BodyVi);
