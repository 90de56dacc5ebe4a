/// <summary>
/// Asynchronously opens a packet channel to a host and port, with a bool encrypted flag.
/// </summary>
internal interface IRelayChannelFactory
{
    Task<IRelayChannel> OpenAsync(string host, int port, bool encrypted, CancellationToken cancellationToken);
}
