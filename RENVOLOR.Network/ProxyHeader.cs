using System.Globalization;

namespace RENVOLOR.Network;

/// <summary>
/// Settings of the bridge ports, which take connections relayed by the launcher with a proxy header in
/// front of the game bytes. A bridge port is the primary port plus <see cref="BridgePortOffset"/>.
/// </summary>
public static class ProxyHeader
{
    /// <summary>
    /// The environment variable that sets the bridge port offset.
    /// </summary>
    public const string BridgePortOffsetVariableName = "RENVOLOR_BRIDGE_PORT_OFFSET";

    static ProxyHeader()
    {
        (BridgePortOffset, BridgePortOffsetError) = ReadOffset(Environment.GetEnvironmentVariable(BridgePortOffsetVariableName));
    }

    /// <summary>
    /// The offset from a primary port to its bridge port; 0 when no bridge ports are opened.
    /// </summary>
    public static int BridgePortOffset { get; }

    /// <summary>
    /// Why the configured offset was not taken, or null.
    /// </summary>
    public static string? BridgePortOffsetError { get; }

    /// <summary>
    /// Reads an offset setting: empty means none; anything but a whole number from 1 to 65535 is refused
    /// with an error and no offset.
    /// </summary>
    public static (int Offset, string? Error) ReadOffset(string? value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return (0, null);
        }

        return int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var offset) && offset is > 0 and <= ushort.MaxValue
            ? (offset, null)
            : (0, $"{BridgePortOffsetVariableName} '{value}' is not a port offset from 1 to 65535.");
    }
}
