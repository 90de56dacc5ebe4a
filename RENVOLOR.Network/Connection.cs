using System.Buffers;
using System.Buffers.Binary;
using System.IO.Pipelines;
using System.Net;
using System.Net.Sockets;

namespace RENVOLOR.Network;

/// <summary>
/// An <see cref="IConnection"/> over a pipe reader and writer, for example those of a socket's stream.
/// Packets are split by their header: C1 and C3 carry a one-byte length, C2 and C4 a big-endian two-byte one.
/// </summary>
public sealed class Connection : IConnection
{
    private readonly PipeReader _input;
    private readonly SemaphoreSlim _sendLock = new(1, 1);
    private int _disconnected;

    public Connection(PipeReader input, PipeWriter output, EndPoint? endPoint)
    {
        _input = input;
        Output = output;
        EndPoint = endPoint;
    }

    public event Func<ReadOnlySequence<byte>, ValueTask>? PacketReceived;

    public event Func<ValueTask>? Disconnected;

    public bool Connected => Volatile.Read(ref _disconnected) == 0;

    public EndPoint? EndPoint { get; }

    public PipeWriter Output { get; }

    /// <summary>
    /// Creates a connection over an accepted socket; disposing the connection closes the socket.
    /// </summary>
    public static Connection Create(Socket socket)
    {
        var stream = new NetworkStream(socket, ownsSocket: true);
        return new Connection(PipeReader.Create(stream), PipeWriter.Create(stream), socket.RemoteEndPoint);
    }

    /// <summary>
    /// Cuts the first complete packet off <paramref name="buffer"/>. Returns false while the packet is not
    /// complete yet; throws <see cref="InvalidDataException"/> for an unknown header type or a length
    /// shorter than the header.
    /// </summary>
    public static bool TryReadPacket(ref ReadOnlySequence<byte> buffer, out ReadOnlySequence<byte> packet)
    {
        packet = default;
        if (buffer.Length < 3)
        {
            return false;
        }

        Span<byte> head = stackalloc byte[3];
        buffer.Slice(0, 3).CopyTo(head);
        var (length, headerSize) = head[0] switch
        {
            0xC1 or 0xC3 => (head[1], 3),
            0xC2 or 0xC4 => (BinaryPrimitives.ReadUInt16BigEndian(head[1..]), 4),
            _ => throw new InvalidDataException($"Unknown packet header type 0x{head[0]:X2}."),
        };
        if (length < headerSize)
        {
            throw new InvalidDataException($"Packet length {length} is shorter than its header.");
        }

        if (buffer.Length < length)
        {
            return false;
        }

        packet = buffer.Slice(0, length);
        buffer = buffer.Slice(length);
        return true;
    }

    /// <inheritdoc />
    public async Task BeginReceiveAsync()
    {
        try
        {
            while (this.Connected)
            {
                var result = await _input.ReadAsync().ConfigureAwait(false);
                var buffer = result.Buffer;
                try
                {
                    while (TryReadPacket(ref buffer, out var packet))
                    {
                        foreach (var handler in PacketReceived?.GetInvocationList() ?? [])
                        {
                            await ((Func<ReadOnlySequence<byte>, ValueTask>)handler)(packet).ConfigureAwait(false);
                        }
                    }
                }
                finally
                {
                    _input.AdvanceTo(buffer.Start, buffer.End);
                }

                if (result.IsCompleted || result.IsCanceled)
                {
                    break;
                }
            }
        }
        catch (Exception ex) when (ex is InvalidDataException or IOException or ObjectDisposedException or OperationCanceledException)
        {
            // A broken stream or a malformed packet ends the connection.
        }
        finally
        {
            await this.DisconnectAsync().ConfigureAwait(false);
            await _input.CompleteAsync().ConfigureAwait(false);
        }
    }

    /// <inheritdoc />
    public async ValueTask SendAsync(Func<int> packetBuilder)
    {
        var failed = false;
        await _sendLock.WaitAsync().ConfigureAwait(false);
        try
        {
            if (!this.Connected)
            {
                return;
            }

            Output.Advance(packetBuilder());
            await Output.FlushAsync().ConfigureAwait(false);
        }
        catch (Exception ex) when (ex is IOException or ObjectDisposedException or InvalidOperationException)
        {
            failed = true;
        }
        finally
        {
            _sendLock.Release();
        }

        if (failed)
        {
            await this.DisconnectAsync().ConfigureAwait(false);
        }
    }

    /// <inheritdoc />
    public async ValueTask DisconnectAsync()
    {
        if (Interlocked.Exchange(ref _disconnected, 1) != 0)
        {
            return;
        }

        // The reading loop completes the input when it sees the cancelled read.
        _input.CancelPendingRead();
        await _sendLock.WaitAsync().ConfigureAwait(false);
        try
        {
            await Output.CompleteAsync().ConfigureAwait(false);
        }
        catch (Exception ex) when (ex is IOException or ObjectDisposedException or InvalidOperationException)
        {
            // What was still buffered can't reach a peer which has gone; the handlers below still learn of the end.
        }
        finally
        {
            _sendLock.Release();
        }

        foreach (var handler in Disconnected?.GetInvocationList() ?? [])
        {
            await ((Func<ValueTask>)handler)().ConfigureAwait(false);
        }
    }

    public ValueTask DisposeAsync() => this.DisconnectAsync();
}
