namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>Represents a configuration index search result.</summary>
public sealed record ConfigurationSearchHit(string Caption, string Path, string Url);
