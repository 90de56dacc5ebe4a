using System.Buffers;
using System.IO.Pipelines;
using System.Net;

namespace RENVOLOR.Network;

/// <summary>
/// A client connection that carries packets: read from its input, written into <see cref="Output"/>.
/// </summary>
public interface IConnection : IAsyncDisposable
{
    /// <summary>
    /// Raised for each complete packet read from the input. The sequence is valid only until the handler's
    /// task completes.
    /// </summary>
    event Func<ReadOnlySequence<byte>, ValueTask>? PacketReceived;

    /// <summary>
    /// Raised once, when the connection ends.
    /// </summary>
    event Func<ValueTask>? Disconnected;

    bool Connected { get; }

    /// <summary>
    /// The remote end, when known.
    /// </summary>
    EndPoint? EndPoint { get; }

    /// <summary>
    /// Where packets are written; only use it inside the delegate passed to <see cref="SendAsync"/>.
    /// </summary>
    PipeWriter Output { get; }

    /// <summary>
    /// Reads packets until the input ends or the connection is closed, then disconnects.
    /// </summary>
    Task BeginReceiveAsync();

    /// <summary>
    /// Runs <paramref name="packetBuilder"/>, which writes one packet into <see cref="Output"/> and returns
    /// its length, then sends those bytes. Sends run one at a time.
    /// </summary>
    ValueTask SendAsync(Func<int> packetBuilder);

    ValueTask DisconnectAsync();
}
