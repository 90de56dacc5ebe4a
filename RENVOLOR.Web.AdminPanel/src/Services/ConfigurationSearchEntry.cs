/*
 * Holds one searchable configuration entry with its pre-normalized match text.
 */
namespace RENVOLOR.Web.AdminPanel.Services;

public sealed record ConfigurationSearchEntry(
    string Caption,
    string Path,
    string Url,
    string NormalizedHaystack,
    string NormalizedCaption);
