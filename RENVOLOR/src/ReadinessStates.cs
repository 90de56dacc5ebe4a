/// <summary>
/// Five lowercase string constants for readiness values, so callers share one spelling instead of
/// repeating literals.
/// </summary>
internal static class ReadinessStates
{
    public const string Ready = "ready";
    public const string Starting = "starting";
    public const string Unready = "unready";
    public const string Degraded = "degraded";
    public const string Off = "off";
}
