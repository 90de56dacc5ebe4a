namespace RENVOLOR.PlugIns;

/// <summary>
/// The registry of the plug-ins of one assembly, which the <see cref="PlugInManager"/> finds and applies.
/// </summary>
public interface IPlugInRegistry
{
    /// <summary>
    /// Gets the registrations of the plug-ins.
    /// </summary>
    IReadOnlyList<PlugInRegistration> PlugIns { get; }
}
