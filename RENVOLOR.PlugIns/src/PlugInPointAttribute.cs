namespace RENVOLOR.PlugIns;

/// <summary>
/// Marks an interface as a plug-in point, at which plug-ins implementing it are registered and called.
/// </summary>
[AttributeUsage(AttributeTargets.Interface, Inherited = false)]
public sealed class PlugInPointAttribute : Attribute
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PlugInPointAttribute"/> class.
    /// </summary>
    /// <param name="name">The name of the plug-in point.</param>
    /// <param name="description">The description of the plug-in point.</param>
    public PlugInPointAttribute(string name, string description)
    {
        this.Name = name;
        this.Description = description;
    }

    /// <summary>
    /// Gets the name of the plug-in point.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Gets the description of the plug-in point.
    /// </summary>
    public string Description { get; }
}
