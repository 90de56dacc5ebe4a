namespace RENVOLOR.PlugIns;

/// <summary>
/// Marks a plug-in which is not active as long as no <see cref="PlugInConfiguration"/> activates it.
/// </summary>
public interface IDisabledByDefault
{
}
