namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>
/// Marks a method on an agent-facing service class as intentionally NOT surfaced as an agent tool even though
/// the class looks like one.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class NotExposedToAgentsAttribute : Attribute
{
    /// <summary>
    /// The reason is stored as given. Null or empty text is not rejected.
    /// </summary>
    public NotExposedToAgentsAttribute(string reason)
    {
        Reason = reason;
    }

    /// <summary>Why this method is deliberately not surfaced as an agent tool.</summary>
    public string Reason { get; }
}
