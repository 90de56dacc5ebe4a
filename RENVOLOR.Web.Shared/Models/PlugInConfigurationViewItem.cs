namespace RENVOLOR.Web.Shared.Models;

/// <summary>
/// A row of the plug-in list: a plug-in configuration with what is known about the plug-in type.
/// </summary>
public class PlugInConfigurationViewItem
{
    /// <summary>Gets or sets the id of the plug-in configuration.</summary>
    public Guid Id { get; set; }

    /// <summary>Gets or sets the id of the plug-in type.</summary>
    public Guid TypeId { get; set; }

    /// <summary>Gets or sets the name of the plug-in.</summary>
    public string PlugInName { get; set; } = string.Empty;

    /// <summary>Gets or sets the description of the plug-in.</summary>
    public string? PlugInDescription { get; set; }

    /// <summary>Gets or sets the name of the plug-in point which the plug-in extends.</summary>
    public string? PlugInPointName { get; set; }

    /// <summary>Gets or sets a value indicating whether the plug-in is active.</summary>
    public bool IsActive { get; set; }

    /// <summary>Gets or sets a value indicating whether the plug-in has a custom configuration which can be edited.</summary>
    public bool HasCustomConfiguration { get; set; }
}
