/// <summary>
/// Cancellable, asynchronous channel that sends and receives whole byte-array packets and is
/// disposed asynchronously.
/// </summary>
internal interface IRelayChannel : IAsyncDisposable
{
    Task SendAsync(byte[] packet, CancellationToken cancellationToken);

    Task<byte[]> ReceiveAsync(CancellationToken cancellationToken);
}
