namespace RENVOLOR.GameLogic;

/// <summary>
/// A player whose connection has a remote address.
/// </summary>
public interface IHasIpAddress
{
    /// <summary>
    /// Gets the remote address of the connection, e.g. "203.0.113.7"; null when it is unknown.
    /// </summary>
    string? IpAddress { get; }
}
