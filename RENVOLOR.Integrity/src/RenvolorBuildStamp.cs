using System.Linq;
using System.Reflection;

namespace RENVOLOR.Integrity;

/// <summary>
/// The fork's build stamp: a marker that lets a file be traced to this fork build.
/// </summary>
public static class RenvolorBuildStamp
{
    /// <summary>Stamp GUID.</summary>
    public const string ProjectId = "1abdb72e-f72e-457c-93d5-3141ad991109";

    /// <summary>The day the fork's content was cut.</summary>
    public const string BuildDate = "20261114";

    /// <summary>
    /// The stamp is "RENVOLOR-", the GUID and the cut date joined by hyphens.
    /// </summary>
    public const string Stamp = $"RENVOLOR-{ProjectId}-{BuildDate}";

    /// <summary>The running build's stamp: the <c>RENVOLOR.BuildStamp</c> assembly
    /// metadata of the assembly that has this class, falling back to the built-in
    /// constant when it is missing or empty.</summary>
    public static string Resolve()
    {
        var stamp = typeof(RenvolorBuildStamp).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
            .FirstOrDefault(a => a.Key == "RENVOLOR.BuildStamp")?.Value;
        // An empty metadata value counts as missing, so the result is never empty.
        return string.IsNullOrEmpty(stamp) ? Stamp : stamp;
    }
}
