namespace RENVOLOR.Startup;

using System.Net;
using System.Net.Sockets;
using Microsoft.Extensions.Logging;
using RENVOLOR.Interfaces;
using RENVOLOR.Network;

/// <summary>
/// The address which the connect server tells the clients for the game servers: the loopback address,
/// the address given with "-resolveIP:", or, for "public", the host settings' public address. A name is
/// looked up in the DNS, and looked up again every <see cref="ServerStartOptions.AddressRefresh"/>.
/// </summary>
public sealed class AdvertisedAddress
{
    private readonly ServerStartOptions _options;
    private readonly HostSettings _settings;
    private readonly ILogger _logger;
    private string _current;
    private DateTime _resolvedUtc = DateTime.MinValue;

    /// <summary>
    /// Initializes a new instance of the <see cref="AdvertisedAddress"/> class.
    /// </summary>
    public AdvertisedAddress(ServerStartOptions options, HostSettings settings, ILogger logger)
    {
        this._options = options;
        this._settings = settings;
        this._logger = logger;
        this._current = IPAddress.Loopback.ToString();
    }

    /// <summary>
    /// Gets the address for the clients.
    /// </summary>
    public string Get()
    {
        var hostName = this._options.IpResolver switch
        {
            IpResolverType.Custom when !string.IsNullOrWhiteSpace(this._options.IpResolverParameter) => this._options.IpResolverParameter!,
            IpResolverType.Public => this._settings.PublicAddress,
            _ => null,
        };
        if (hostName is null)
        {
            return IPAddress.Loopback.ToString();
        }

        // The client gets an IPv4 address: a name is looked up, again after each refresh interval.
        var due = this._resolvedUtc == DateTime.MinValue
                  || (this._options.AddressRefresh > TimeSpan.Zero && DateTime.UtcNow - this._resolvedUtc >= this._options.AddressRefresh);
        if (due)
        {
            this._resolvedUtc = DateTime.UtcNow;
            this._current = this.Resolve(hostName) ?? this._current;
        }

        return this._current;
    }

    private string? Resolve(string hostName)
    {
        if (IPAddress.TryParse(hostName, out var address))
        {
            return address.ToString();
        }

        try
        {
            return Dns.GetHostAddresses(hostName).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.ToString();
        }
        catch (SocketException ex)
        {
            this._logger.LogWarning(ex, "The public address {Address} could not be resolved.", hostName);
            return null;
        }
    }
}
