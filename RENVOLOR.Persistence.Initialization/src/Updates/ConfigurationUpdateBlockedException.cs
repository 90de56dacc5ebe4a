namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// An <see cref="IConfigurationUpdatePlugIn"/> could not be applied, because something
/// referenced by the configuration would no longer resolve. The configuration is left
/// unchanged, so retrying once whatever is missing (usually an assembly of plug-ins)
/// is present will apply it.
/// </summary>
public sealed class ConfigurationUpdateBlockedException(string updateName, string report) :
    InvalidOperationException($"The update '{updateName}' was not applied (nothing was changed): {report}")
{
    /// <summary>
    /// Name of the update that was not applied, kept apart so a caller can retry that update.
    /// </summary>
    public string UpdateName { get; } = updateName;

    /// <summary>
    /// Says what would no longer resolve; the message quotes it as well.
    /// </summary>
    public string Report { get; } = report;
}
