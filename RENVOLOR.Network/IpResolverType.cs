namespace RENVOLOR.Network;

/// <summary>
/// How the server finds the address it tells clients to connect to; the start argument
/// <c>-resolveIP:public</c>, <c>-resolveIP:loopback</c> or <c>-resolveIP:&lt;address&gt;</c> chooses it.
/// </summary>
public enum IpResolverType
{
    /// <summary>The public address of this machine.</summary>
    Public,

    /// <summary>The loopback address, for clients on this machine.</summary>
    Loopback,

    /// <summary>A configured address, given by the resolver parameter.</summary>
    Custom,
}
