/*
 * Holds the operator-set game name, community links and website branding as a plug-in
 * configuration, with validation attributes that bound each field's length and shape.
 * GameNamePlugIn exposes it, and GetName reads the name from the game context's feature plug-ins.
 * GetName falls back to DefaultName when the plug-in, its configuration or the name is missing or
 * blank. Every other field defaults to an empty string.
 */
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns
{
    /// <summary>
    /// Configuration of the public game name, its community links and the
    /// website branding.
    /// </summary>
    public class GameNameConfiguration
    {
        /// <summary>
        /// A constant, so it serves both as Name's initial value and as GetName's fallback.
        /// </summary>
        public const string DefaultName = "Example Realm";

        /// <summary>
        /// Length is limited to 1 to 60 characters; a whitespace-only name passes this check, but
        /// GetName still replaces it with DefaultName.
        /// </summary>
        [Display(
            Name = nameof(PlugInResources.GameNameConfiguration_Name_Caption),
            Description = nameof(PlugInResources.GameNameConfiguration_Name_Description),
            ResourceType = typeof(PlugInResources))]
        [StringLength(60, MinimumLength = 1)]
        public string Name { get; set; } = DefaultName;

        /// <summary>
        /// The Zalo, Discord and Facebook links are only limited to 200 characters, with no format
        /// rule, unlike WebsiteLink.
        /// </summary>
        [Display(
            Name = nameof(PlugInResources.GameNameConfiguration_ZaloLink_Caption),
            Description = nameof(PlugInResources.GameNameConfiguration_ZaloLink_Description),
            ResourceType = typeof(PlugInResources))]
        [StringLength(200)]
        public string ZaloLink { get; set; } = string.Empty;

        [Display(
            Name = nameof(PlugInResources.GameNameConfiguration_DiscordLink_Caption),
            Description = nameof(PlugInResources.GameNameConfiguration_DiscordLink_Description),
            ResourceType = typeof(PlugInResources))]
        [StringLength(200)]
        public string DiscordLink { get; set; } = string.Empty;

        [Display(
            Name = nameof(PlugInResources.GameNameConfiguration_FacebookLink_Caption),
            Description = nameof(PlugInResources.GameNameConfiguration_FacebookLink_Description),
            ResourceType = typeof(PlugInResources))]
        [StringLength(200)]
        public string FacebookLink { get; set; } = string.Empty;

        /// <summary>
        /// The 200-character limit reports its failure through the ShortDescriptionLengthValidation
        /// resource rather than the default message.
        /// </summary>
        [Display(
            Name = nameof(WebsiteBrandLabels.ShortDescriptionCaption),
            Description = nameof(WebsiteBrandLabels.ShortDescriptionDescription),
            ResourceType = typeof(WebsiteBrandLabels))]
        [StringLength(200,
            ErrorMessageResourceType = typeof(WebsiteBrandLabels),
            ErrorMessageResourceName = nameof(WebsiteBrandLabels.ShortDescriptionLengthValidation))]
        public string ShortDescription { get; set; } = string.Empty;

        [Display(
            Name = nameof(WebsiteBrandLabels.WebsiteLinkCaption),
            Description = nameof(WebsiteBrandLabels.WebsiteLinkDescription),
            ResourceType = typeof(WebsiteBrandLabels))]
        [StringLength(200)]
        [RegularExpression(@"^$|^https://[^\s\\<>""']+$",
            ErrorMessageResourceType = typeof(WebsiteBrandLabels),
            ErrorMessageResourceName = nameof(WebsiteBrandLabels.WebsiteLinkFormatValidation))]
        public string WebsiteLink { get; set; } = string.Empty;

        /// <summary>
        /// Besides empty and https URLs, this allows a site-relative path starting with one slash;
        /// "/img/logo.png" passes, "//cdn.x/logo.png" is rejected by the (?!/) lookahead.
        /// </summary>
        [Display(
            Name = nameof(WebsiteBrandLabels.LogoCaption),
            Description = nameof(WebsiteBrandLabels.LogoDescription),
            ResourceType = typeof(WebsiteBrandLabels))]
        [StringLength(500,
            ErrorMessageResourceType = typeof(WebsiteBrandLabels),
            ErrorMessageResourceName = nameof(WebsiteBrandLabels.LogoLengthValidation))]
        [RegularExpression(@"^$|^/(?!/)[^\s\\<>""']+$|^https://[^\s\\<>""']+$",
            ErrorMessageResourceType = typeof(WebsiteBrandLabels),
            ErrorMessageResourceName = nameof(WebsiteBrandLabels.LogoFormatValidation))]
        public string LogoUrl { get; set; } = string.Empty;

        /// <summary>
        /// Each colour is either empty or "#" plus exactly six hex digits in either case; "#1a2B3c"
        /// passes, "#fff" and "1a2b3c" fail.
        /// </summary>
        [Display(
            Name = nameof(WebsiteBrandLabels.AccentCaption),
            Description = nameof(WebsiteBrandLabels.AccentDescription),
            ResourceType = typeof(WebsiteBrandLabels))]
        [RegularExpression(@"^$|^#[0-9A-Fa-f]{6}$",
            ErrorMessageResourceType = typeof(WebsiteBrandLabels),
            ErrorMessageResourceName = nameof(WebsiteBrandLabels.ColorValidation))]
        public string AccentColor { get; set; } = string.Empty;

        [Display(
            Name = nameof(WebsiteBrandLabels.BackgroundCaption),
            Description = nameof(WebsiteBrandLabels.BackgroundDescription),
            ResourceType = typeof(WebsiteBrandLabels))]
        [RegularExpression(@"^$|^#[0-9A-Fa-f]{6}$",
            ErrorMessageResourceType = typeof(WebsiteBrandLabels),
            ErrorMessageResourceName = nameof(WebsiteBrandLabels.ColorValidation))]
        public string BackgroundColor { get; set; } = string.Empty;

        [Display(
            Name = nameof(WebsiteBrandLabels.PanelCaption),
            Description = nameof(WebsiteBrandLabels.PanelDescription),
            ResourceType = typeof(WebsiteBrandLabels))]
        [RegularExpression(@"^$|^#[0-9A-Fa-f]{6}$",
            ErrorMessageResourceType = typeof(WebsiteBrandLabels),
            ErrorMessageResourceName = nameof(WebsiteBrandLabels.ColorValidation))]
        public string PanelColor { get; set; } = string.Empty;

        [Display(
            Name = nameof(WebsiteBrandLabels.TextCaption),
            Description = nameof(WebsiteBrandLabels.TextDescription),
            ResourceType = typeof(WebsiteBrandLabels))]
        [RegularExpression(@"^$|^#[0-9A-Fa-f]{6}$",
            ErrorMessageResourceType = typeof(WebsiteBrandLabels),
            ErrorMessageResourceName = nameof(WebsiteBrandLabels.ColorValidation))]
        public string TextColor { get; set; } = string.Empty;
    }

    /// <summary>
    /// PlugIn that makes the public game name operator-configurable.
    /// </summary>
    [Guid("5B7E2C1A-9D43-4F6E-8A21-3C0F7D9B4E62")]
    [PlugIn]
    [Display(
        Name = nameof(WebsiteBrandLabels.Caption),
        Description = nameof(WebsiteBrandLabels.Description),
        ResourceType = typeof(WebsiteBrandLabels))]
    public class GameNamePlugIn : IFeaturePlugIn, ISupportCustomConfiguration<GameNameConfiguration>, ISupportDefaultCustomConfiguration
    {
        public GameNameConfiguration Configuration { get; set; } = null!;

        /// <summary>Gets the configured game name, or the default name when none is set.</summary>
        public static string GetName(IGameContext gameContext)
        {
            // Both the plug-in lookup and its Configuration are null-conditional, so a null at
            // either step gives a null name here.
            var configuredName = gameContext.FeaturePlugIns.GetPlugIn<GameNamePlugIn>()?.Configuration?.Name;
            // A null, empty or whitespace name yields DefaultName; otherwise the name is trimmed,
            // so "  Realm " becomes "Realm".
            return string.IsNullOrWhiteSpace(configuredName) ? GameNameConfiguration.DefaultName : configuredName.Trim();
        }

        /// <summary>
        /// Each call makes a fresh configuration whose Name is DefaultName and whose other fields
        /// are empty.
        /// </summary>
        public object CreateDefaultConfig() => new GameNameConfiguration();
    }
}
