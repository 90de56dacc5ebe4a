/*
 * Supplies fixed English captions and descriptions as static string properties that the
 * data-annotation attributes look up by name through their resource type, so renaming a property
 * breaks any attribute that names it. Most toggles pair a caption X with an XDescription text,
 * while the bilingual text settings have only captions here.
 */
namespace RENVOLOR.GameLogic.PlugIns;

/// <summary>
/// The captions and descriptions of the website's server page settings, read through
/// <c>[Display(ResourceType = typeof(WebsiteServerPageLabels))]</c> and
/// <c>[StringLength(ErrorMessageResourceType = typeof(WebsiteServerPageLabels))]</c>.
/// </summary>
public static class WebsiteServerPageLabels
{
    public static string TrackerEnabled => "Online tracker";
    public static string TrackerEnabledDescription => "Shows the online players on the website.";
    public static string TrackerNames => "Tracker character names";
    public static string TrackerNamesDescription => "Shows the names of the online characters in the tracker.";
    public static string BannedCharacters => "Banned characters";
    public static string BannedCharactersDescription => "Publishes the list of banned characters on the website.";
    public static string ItemGuide => "Item guide";
    public static string ItemGuideDescription => "Shows the item guide page.";
    public static string ClassGuide => "Class guide";
    public static string ClassGuideDescription => "Shows the class guide page.";
    public static string CombatGuide => "Combat guide";
    public static string CombatGuideDescription => "Shows the combat guide page.";
    public static string EventGuide => "Event guide";
    public static string EventGuideDescription => "Shows the event guide page.";
    public static string ClientRulesEn => "Client rules (English)";
    public static string ClientRulesVi => "Client rules (Vietnamese)";
    public static string NotForSaleEn => "Not for sale (English)";
    public static string NotForSaleVi => "Not for sale (Vietnamese)";
    /// <summary>
    /// The name belongs to no single setting, so any attribute can point its description here;
    /// ContentDescription below works the same way.
    /// </summary>
    public static string Description => "Plain text shown on the server page.";
    public static string ContentRoadmapEn => "Roadmap (English)";
    public static string ContentRoadmapVi => "Roadmap (Vietnamese)";
    public static string ContentAboutEn => "About (English)";
    public static string ContentAboutVi => "About (Vietnamese)";
    public static string ContentTermsEn => "Terms (English)";
    public static string ContentTermsVi => "Terms (Vietnamese)";
    public static string ContentPrivacyEn => "Privacy (English)";
    public static string ContentPrivacyVi => "Privacy (Vietnamese)";
    public static string ContentDescription => "Plain text written by the site; empty hides the page.";
    /// <summary>
    /// StringLengthAttribute fills {0} with the member's display name and {1} with its maximum
    /// length, so a 200-character limit on a field captioned "Terms (English)" reads "Terms
    /// (English) must be at most 200 characters."
    /// </summary>
    public static string MaximumLength => "{0} must be at most {1} characters.";
}
