namespace RENVOLOR.PlugIns;

/// <summary>
/// Event arguments about a plug-in.
/// </summary>
public class PlugInEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PlugInEventArgs"/> class.
    /// </summary>
    /// <param name="plugInType">The type of the plug-in.</param>
    public PlugInEventArgs(Type plugInType)
    {
        this.PlugInType = plugInType;
    }

    /// <summary>
    /// Gets the type of the plug-in.
    /// </summary>
    public Type PlugInType { get; }
}
