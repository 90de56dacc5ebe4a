namespace RENVOLOR.PlugIns;

/// <summary>
/// The registration of one plug-in type.
/// </summary>
/// <param name="PlugInType">The type of the plug-in.</param>
/// <param name="Register">Registers the plug-in at its plug-in points of the given manager.</param>
public sealed record PlugInRegistration(Type PlugInType, Action<PlugInManager> Register);
