/*
 * Holds the default level and per-source overrides that LoadAsync reads, plus the section's raw
 * JSON, defaulting to Information and "{}".
 */
namespace RENVOLOR.Web.AdminPanel.Services;

public class LoggingSettings
{
    public string DefaultLevel { get; set; } = LoggingConfigurationService.DefaultLevel;
    public List<LogLevelOverride> Overrides { get; } = [];
    public string SectionJson { get; set; } = "{}";
}

public class LogLevelOverride
{
    public string Source { get; set; } = string.Empty;
    public string Level { get; set; } = LoggingConfigurationService.DefaultLevel;
}
