using RENVOLOR.Web.AdminPanel.Properties;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>Resource access for the tool group enumeration (render-time texts).</summary>
public static class ApiKeyToolGroupResources
{
    /// <summary>
    /// Falls back to the literal "Caption" when the resource lookup returns null.
    /// </summary>
    public static string Caption => Resources.ResourceManager.GetString("AllowedMcpTools", Resources.Culture) ?? "Caption";
}
