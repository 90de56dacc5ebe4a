namespace RENVOLOR.Web.AdminPanel.API;

/// <summary>
/// A login with its password, and on a write the tracker opt-out state.
/// </summary>
public sealed class WebsiteTrackerPreferenceRequest
{
    /// <summary>
    /// These are null when the body omits them.
    /// </summary>
    public string LoginName { get; set; }
    public string Password { get; set; }

    /// <summary>
    /// Absent on a read. A present value replaces the stored state.
    /// </summary>
    public bool? OptedOut { get; set; }
}
