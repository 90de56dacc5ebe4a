namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>
/// Describes a result type of the admin operations for the tool clients, and which of its parts
/// carry data that must be read as data.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false)]
public sealed class AdminResultTypeAttribute : Attribute
{
    /// <summary>What one value of the type is.</summary>
    public string Description { get; set; } = string.Empty;

    /// <summary>What its segments hold.</summary>
    public string SegmentDescription { get; set; } = string.Empty;
}
