/*
 * Defines the settings object for the player website plug-in and the plug-in class that carries
 * it. WebsiteConfiguration holds page-visibility flags, the admin route, an OAuth client ID, and
 * English and Vietnamese text blocks. Each property carries DataAnnotations attributes that name
 * localized caption and description resources and declare length or pattern limits. These
 * attributes only describe the rules; they take effect wherever something runs a validator over
 * the object. WebsitePlugIn holds a nullable Configuration and supplies a fresh default instance
 * whose AdminPath is randomized. The cryptography import exists for that random route.
 */
using System.Security.Cryptography;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// There are two ways to get an instance, and they differ in AdminPath. A plain constructor call
/// keeps "adminpanel", while NewRandomAdminPath yields "admin-" plus 16 characters. Those 16
/// characters are drawn by RandomNumberGenerator.GetString from a 32-character alphabet (24
/// letters, leaving out 'l' and 'o', plus the digits 2 to 9). That gives 80 random bits and a
/// 22-character route. Such a route fits the 40-character limit and matches the AdminPath pattern:
/// first character alphanumeric, then 2 to 39 letters, digits, '_' or '-'. The "^$" branch also
/// accepts an empty AdminPath. Theme has no initializer, so it starts as default(WebsiteTheme).
/// </summary>
public class WebsiteConfiguration
{
    /// <summary>
    /// Default URL segment of the admin page.
    /// </summary>
    public const string DefaultAdminPath = "adminpanel";

    /// <summary>
    /// Maximum length of each self-contained reference-page content CMS field.
    /// </summary>
    public const int MaximumPublicContentLength = 6000;

    /// <summary>
    /// Creates an unpredictable admin route for newly installed data. It uses
    /// digits/lowercase letters only so the route remains path safe and never
    /// contains words that are easy for scripts to guess.
    /// </summary>
    public static string NewRandomAdminPath() =>
        $"admin-{RandomNumberGenerator.GetString("abcdefghijkmnpqrstuvwxyz23456789", 16)}";
    /// <summary>
    /// Controls which public website pages and theme identities are available.
    /// </summary>
    [global::System.ComponentModel.DataAnnotations.Display(
        Name = nameof(WebsiteThemeLabels.Caption),
        Description = nameof(WebsiteThemeLabels.GlobalDescription),
        ResourceType = typeof(WebsiteThemeLabels))]
    [global::System.ComponentModel.DataAnnotations.EnumDataType(typeof(WebsiteTheme))]
    public WebsiteTheme Theme { get; set; }

    /// <summary>
    /// Defaults to false, because it has no initializer. Resource keys are written with nameof, so
    /// renaming a resource property breaks the build instead of silently dropping the label.
    /// </summary>
    [global::System.ComponentModel.DataAnnotations.Display(
        Name = nameof(RENVOLOR.GameLogic.Properties.PlugInResources.WebsiteConfiguration_RequireWebsiteLogin_Caption),
        Description = nameof(RENVOLOR.GameLogic.Properties.PlugInResources.WebsiteConfiguration_RequireWebsiteLogin_Description),
        ResourceType = typeof(RENVOLOR.GameLogic.Properties.PlugInResources))]
    public bool RequireWebsiteLogin { get; set; }

    /// <summary>
    /// Defaults to false. Its caption and description come from WebsiteServerPageLabels rather than
    /// from the plug-in's shared resources.
    /// </summary>
    [global::System.ComponentModel.DataAnnotations.Display(
        Name = nameof(WebsiteServerPageLabels.TrackerEnabled),
        Description = nameof(WebsiteServerPageLabels.TrackerEnabledDescription),
        ResourceType = typeof(WebsiteServerPageLabels))]
    public bool TrackerEnabled { get; set; }

    /// <summary>
    /// Defaults to false. The class does not couple this flag to TrackerEnabled, so it can be true
    /// while the tracker is off. Any dependency between the two is left to the code reading them.
    /// </summary>
    [global::System.ComponentModel.DataAnnotations.Display(
        Name = nameof(WebsiteServerPageLabels.TrackerNames),
        Description = nameof(WebsiteServerPageLabels.TrackerNamesDescription),
        ResourceType = typeof(WebsiteServerPageLabels))]
    public bool TrackerShowCharacterNames { get; set; }

    /// <summary>
    /// Defaults to false, so banned characters stay unpublished unless this is switched on.
    /// </summary>
    [global::System.ComponentModel.DataAnnotations.Display(
        Name = nameof(WebsiteServerPageLabels.BannedCharacters),
        Description = nameof(WebsiteServerPageLabels.BannedCharactersDescription),
        ResourceType = typeof(WebsiteServerPageLabels))]
    public bool PublishBannedCharacters { get; set; }

    /// <summary>
    /// Exact single URL segment for the hidden admin page.
    /// </summary>
    [global::System.ComponentModel.DataAnnotations.Display(
        Name = nameof(RENVOLOR.GameLogic.Properties.PlugInResources.WebsiteConfiguration_AdminPath_Caption),
        Description = nameof(RENVOLOR.GameLogic.Properties.PlugInResources.WebsiteConfiguration_AdminPath_Description),
        ResourceType = typeof(RENVOLOR.GameLogic.Properties.PlugInResources))]
    [global::System.ComponentModel.DataAnnotations.StringLength(40)]
    [global::System.ComponentModel.DataAnnotations.RegularExpression("^$|^[A-Za-z0-9][A-Za-z0-9_-]{2,39}$")]
    public string AdminPath { get; set; } = DefaultAdminPath;

    /// <summary>
    /// Public Google OAuth client ID.
    /// </summary>
    [global::System.ComponentModel.DataAnnotations.Display(
        Name = nameof(RENVOLOR.GameLogic.Properties.PlugInResources.WebsiteConfiguration_GoogleClientId_Caption),
        Description = nameof(RENVOLOR.GameLogic.Properties.PlugInResources.WebsiteConfiguration_GoogleClientId_Description),
        ResourceType = typeof(RENVOLOR.GameLogic.Properties.PlugInResources))]
    [global::System.ComponentModel.DataAnnotations.StringLength(200)]
    public string GoogleClientId { get; set; } = string.Empty;

    // Advanced guide visibility controls. All default on.
    [global::System.ComponentModel.DataAnnotations.Display(
        Name = nameof(WebsiteServerPageLabels.ItemGuide),
        Description = nameof(WebsiteServerPageLabels.ItemGuideDescription),
        ResourceType = typeof(WebsiteServerPageLabels))]
    public bool ItemGuideEnabled { get; set; } = true;

    /// <summary>
    /// The true default comes from the initializer, so it holds for every new instance, including
    /// the one CreateDefaultConfig returns. A value assigned later replaces it.
    /// </summary>
    [global::System.ComponentModel.DataAnnotations.Display(
        Name = nameof(WebsiteServerPageLabels.ClassGuide),
        Description = nameof(WebsiteServerPageLabels.ClassGuideDescription),
        ResourceType = typeof(WebsiteServerPageLabels))]
    public bool ClassGuideEnabled { get; set; } = true;

    /// <summary>
    /// The text fields below split into two size classes. The four rules and not-for-sale fields
    /// are capped at 4000 characters. The roadmap, about, terms and privacy fields use
    /// MaximumPublicContentLength, which is 6000. Both classes take their error message from the
    /// WebsiteServerPageLabels.MaximumLength resource, and MultilineText is only a display hint.
    /// EventGuideEnabled, placed among them, defaults to true like the other guide flags.
    /// </summary>
    [global::System.ComponentModel.DataAnnotations.Display(
        Name = nameof(WebsiteServerPageLabels.CombatGuide),
        Description = nameof(WebsiteServerPageLabels.CombatGuideDescription),
        ResourceType = typeof(WebsiteServerPageLabels))]
    public bool CombatGuideEnabled { get; set; } = true;

    /// <summary>Plain English, site-specific client rules.</summary>
    [global::System.ComponentModel.DataAnnotations.Display(
        Name = nameof(WebsiteServerPageLabels.ClientRulesEn),
        Description = nameof(WebsiteServerPageLabels.Description),
        ResourceType = typeof(WebsiteServerPageLabels))]
    [global::System.ComponentModel.DataAnnotations.StringLength(
        4000, ErrorMessageResourceType = typeof(WebsiteServerPageLabels), ErrorMessageResourceName = nameof(WebsiteServerPageLabels.MaximumLength))]
    [global::System.ComponentModel.DataAnnotations.DataType(global::System.ComponentModel.DataAnnotations.DataType.MultilineText)]
    public string ServerClientRulesEn { get; set; } = string.Empty;

    /// <summary>Vietnamese client rules.</summary>
    [global::System.ComponentModel.DataAnnotations.Display(
        Name = nameof(WebsiteServerPageLabels.ClientRulesVi),
        Description = nameof(WebsiteServerPageLabels.Description),
        ResourceType = typeof(WebsiteServerPageLabels))]
    [global::System.ComponentModel.DataAnnotations.StringLength(
        4000, ErrorMessageResourceType = typeof(WebsiteServerPageLabels), ErrorMessageResourceName = nameof(WebsiteServerPageLabels.MaximumLength))]
    [global::System.ComponentModel.DataAnnotations.DataType(global::System.ComponentModel.DataAnnotations.DataType.MultilineText)]
    public string ServerClientRulesVi { get; set; } = string.Empty;

    /// <summary>Plain English list of cash-shop/non-obtainable items.</summary>
    [global::System.ComponentModel.DataAnnotations.Display(
        Name = nameof(WebsiteServerPageLabels.NotForSaleEn),
        Description = nameof(WebsiteServerPageLabels.Description),
        ResourceType = typeof(WebsiteServerPageLabels))]
    [global::System.ComponentModel.DataAnnotations.StringLength(
        4000, ErrorMessageResourceType = typeof(WebsiteServerPageLabels), ErrorMessageResourceName = nameof(WebsiteServerPageLabels.MaximumLength))]
    [global::System.ComponentModel.DataAnnotations.DataType(global::System.ComponentModel.DataAnnotations.DataType.MultilineText)]
    public string ServerNotForSaleEn { get; set; } = string.Empty;

    /// <summary>Vietnamese cash-shop/non-obtainable list.</summary>
    [global::System.ComponentModel.DataAnnotations.Display(
        Name = nameof(WebsiteServerPageLabels.NotForSaleVi),
        Description = nameof(WebsiteServerPageLabels.Description),
        ResourceType = typeof(WebsiteServerPageLabels))]
    [global::System.ComponentModel.DataAnnotations.StringLength(
        4000, ErrorMessageResourceType = typeof(WebsiteServerPageLabels), ErrorMessageResourceName = nameof(WebsiteServerPageLabels.MaximumLength))]
    [global::System.ComponentModel.DataAnnotations.DataType(global::System.ComponentModel.DataAnnotations.DataType.MultilineText)]
    public string ServerNotForSaleVi { get; set; } = string.Empty;

    /// <summary>
    /// Controls the event guide.
    /// </summary>
    [global::System.ComponentModel.DataAnnotations.Display(
        Name = nameof(WebsiteServerPageLabels.EventGuide),
        Description = nameof(WebsiteServerPageLabels.EventGuideDescription),
        ResourceType = typeof(WebsiteServerPageLabels))]
    public bool EventGuideEnabled { get; set; } = true;

    /// <summary>Site-authored, plain-text copy for the unreleased roadmap page.</summary>
    [global::System.ComponentModel.DataAnnotations.Display(
        Name = nameof(WebsiteServerPageLabels.ContentRoadmapEn),
        Description = nameof(WebsiteServerPageLabels.ContentDescription),
        ResourceType = typeof(WebsiteServerPageLabels))]
    [global::System.ComponentModel.DataAnnotations.StringLength(
        MaximumPublicContentLength, ErrorMessageResourceType = typeof(WebsiteServerPageLabels), ErrorMessageResourceName = nameof(WebsiteServerPageLabels.MaximumLength))]
    [global::System.ComponentModel.DataAnnotations.DataType(global::System.ComponentModel.DataAnnotations.DataType.MultilineText)]
    public string ContentRoadmapEn { get; set; } = string.Empty;

    /// <summary>Optional Vietnamese roadmap copy.</summary>
    [global::System.ComponentModel.DataAnnotations.Display(
        Name = nameof(WebsiteServerPageLabels.ContentRoadmapVi),
        Description = nameof(WebsiteServerPageLabels.ContentDescription),
        ResourceType = typeof(WebsiteServerPageLabels))]
    [global::System.ComponentModel.DataAnnotations.StringLength(
        MaximumPublicContentLength, ErrorMessageResourceType = typeof(WebsiteServerPageLabels), ErrorMessageResourceName = nameof(WebsiteServerPageLabels.MaximumLength))]
    [global::System.ComponentModel.DataAnnotations.DataType(global::System.ComponentModel.DataAnnotations.DataType.MultilineText)]
    public string ContentRoadmapVi { get; set; } = string.Empty;

    /// <summary>Site-authored, plain-text copy for the project page.</summary>
    [global::System.ComponentModel.DataAnnotations.Display(
        Name = nameof(WebsiteServerPageLabels.ContentAboutEn),
        Description = nameof(WebsiteServerPageLabels.ContentDescription),
        ResourceType = typeof(WebsiteServerPageLabels))]
    [global::System.ComponentModel.DataAnnotations.StringLength(
        MaximumPublicContentLength, ErrorMessageResourceType = typeof(WebsiteServerPageLabels), ErrorMessageResourceName = nameof(WebsiteServerPageLabels.MaximumLength))]
    [global::System.ComponentModel.DataAnnotations.DataType(global::System.ComponentModel.DataAnnotations.DataType.MultilineText)]
    public string ContentAboutEn { get; set; } = string.Empty;

    /// <summary>Optional Vietnamese about copy.</summary>
    [global::System.ComponentModel.DataAnnotations.Display(
        Name = nameof(WebsiteServerPageLabels.ContentAboutVi),
        Description = nameof(WebsiteServerPageLabels.ContentDescription),
        ResourceType = typeof(WebsiteServerPageLabels))]
    [global::System.ComponentModel.DataAnnotations.StringLength(
        MaximumPublicContentLength, ErrorMessageResourceType = typeof(WebsiteServerPageLabels), ErrorMessageResourceName = nameof(WebsiteServerPageLabels.MaximumLength))]
    [global::System.ComponentModel.DataAnnotations.DataType(global::System.ComponentModel.DataAnnotations.DataType.MultilineText)]
    public string ContentAboutVi { get; set; } = string.Empty;

    /// <summary>English/site source of truth for the Terms page.</summary>
    [global::System.ComponentModel.DataAnnotations.Display(
        Name = nameof(WebsiteServerPageLabels.ContentTermsEn),
        Description = nameof(WebsiteServerPageLabels.ContentDescription),
        ResourceType = typeof(WebsiteServerPageLabels))]
    [global::System.ComponentModel.DataAnnotations.StringLength(
        MaximumPublicContentLength, ErrorMessageResourceType = typeof(WebsiteServerPageLabels), ErrorMessageResourceName = nameof(WebsiteServerPageLabels.MaximumLength))]
    [global::System.ComponentModel.DataAnnotations.DataType(global::System.ComponentModel.DataAnnotations.DataType.MultilineText)]
    public string ContentTermsEn { get; set; } = string.Empty;

    /// <summary>Optional Vietnamese Terms copy.</summary>
    [global::System.ComponentModel.DataAnnotations.Display(
        Name = nameof(WebsiteServerPageLabels.ContentTermsVi),
        Description = nameof(WebsiteServerPageLabels.ContentDescription),
        ResourceType = typeof(WebsiteServerPageLabels))]
    [global::System.ComponentModel.DataAnnotations.StringLength(
        MaximumPublicContentLength, ErrorMessageResourceType = typeof(WebsiteServerPageLabels), ErrorMessageResourceName = nameof(WebsiteServerPageLabels.MaximumLength))]
    [global::System.ComponentModel.DataAnnotations.DataType(global::System.ComponentModel.DataAnnotations.DataType.MultilineText)]
    public string ContentTermsVi { get; set; } = string.Empty;

    /// <summary>English/site source of truth for the Privacy page.</summary>
    [global::System.ComponentModel.DataAnnotations.Display(
        Name = nameof(WebsiteServerPageLabels.ContentPrivacyEn),
        Description = nameof(WebsiteServerPageLabels.ContentDescription),
        ResourceType = typeof(WebsiteServerPageLabels))]
    [global::System.ComponentModel.DataAnnotations.StringLength(
        MaximumPublicContentLength, ErrorMessageResourceType = typeof(WebsiteServerPageLabels), ErrorMessageResourceName = nameof(WebsiteServerPageLabels.MaximumLength))]
    [global::System.ComponentModel.DataAnnotations.DataType(global::System.ComponentModel.DataAnnotations.DataType.MultilineText)]
    public string ContentPrivacyEn { get; set; } = string.Empty;

    /// <summary>Optional Vietnamese Privacy copy.</summary>
    [global::System.ComponentModel.DataAnnotations.Display(
        Name = nameof(WebsiteServerPageLabels.ContentPrivacyVi),
        Description = nameof(WebsiteServerPageLabels.ContentDescription),
        ResourceType = typeof(WebsiteServerPageLabels))]
    [global::System.ComponentModel.DataAnnotations.StringLength(
        MaximumPublicContentLength, ErrorMessageResourceType = typeof(WebsiteServerPageLabels), ErrorMessageResourceName = nameof(WebsiteServerPageLabels.MaximumLength))]
    [global::System.ComponentModel.DataAnnotations.DataType(global::System.ComponentModel.DataAnnotations.DataType.MultilineText)]
    public string ContentPrivacyVi { get; set; } = string.Empty;
}

/// <summary>
/// Player website plug-in. The shared Plug-Ins Settings UI edits
/// <see cref="Configuration"/>.
/// </summary>
[PlugIn]
[global::System.ComponentModel.DataAnnotations.Display(
    Name = nameof(RENVOLOR.GameLogic.Properties.PlugInResources.WebsitePlugIn_Name),
        Description = nameof(RENVOLOR.GameLogic.Properties.PlugInResources.WebsitePlugIn_Description),
    ResourceType = typeof(RENVOLOR.GameLogic.Properties.PlugInResources))]
[global::System.Runtime.InteropServices.Guid("7A3E9C51-2D84-4B6F-9E07-51C8D2A4F6B3")]
public class WebsitePlugIn : IFeaturePlugIn, ISupportCustomConfiguration<WebsiteConfiguration>, ISupportDefaultCustomConfiguration
{
    /// <summary>
    /// Nullable with no initializer, and this class never assigns it, so it stays null until
    /// something outside sets it. Code reading it has to handle null.
    /// </summary>
    public WebsiteConfiguration? Configuration { get; set; }
    /// <summary>
    /// Returns object to satisfy the default-configuration interface. Each call builds a new
    /// instance and draws a new random AdminPath, so two calls give two different admin routes. All
    /// other properties keep their initializer values: guide flags on, the other flags off, and
    /// text fields empty.
    /// </summary>
    public object CreateDefaultConfig() =>
        new WebsiteConfiguration { AdminPath = WebsiteConfiguration.NewRandomAdminPath() };
}
