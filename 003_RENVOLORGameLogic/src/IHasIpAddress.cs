namespace RENVOLOR.GameLogic;

/// <summary>
/// A player whose connection has a known network address.
/// </summary>
public interface IHasIpAddress
{
    /// <summary>
    /// Gets the network address of the connection; <c>null</c> when it is unknown.
    /// </summary>
    string? IpAddress { get; }
}
