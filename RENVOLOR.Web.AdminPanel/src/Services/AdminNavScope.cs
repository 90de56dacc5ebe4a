namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>Where a page of the admin panel lives: for every host season, or only within the selected one.</summary>
public enum AdminNavScope
{
    /// <summary>The page works on the selected season only.</summary>
    ThisSeason,

    /// <summary>The page is shared by all seasons of the host.</summary>
    Shared,
}
