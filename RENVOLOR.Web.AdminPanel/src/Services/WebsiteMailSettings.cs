/*
 * Holds the website's SMTP settings: disabled by default, on port 587 unless set, with the
 * password kept as ProtectedPassword alongside a HasPassword flag.
 */
namespace RENVOLOR.Web.AdminPanel.Services;

public sealed record WebsiteMailSettings
{
    public bool Enabled { get; set; }
    public string Host { get; set; } = string.Empty;
    public int Port { get; set; } = 587;
    public string From { get; set; } = string.Empty;
    public string UserName { get; set; } = string.Empty;
    public string ProtectedPassword { get; set; } = string.Empty;
    public bool HasPassword { get; set; }
}
