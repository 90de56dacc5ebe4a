/*
 * Opens relay channels over WebSocket. The factory builds a relay URL from a base URI, connects a
 * ClientWebSocket and wraps it in a channel. The channel sends each packet as one binary message
 * and joins received frames back into one packet. The channel owns the socket and disposes it in
 * DisposeAsync, and a failed connect disposes the socket before rethrowing.
 */
using System.Net.WebSockets;
using RENVOLOR.Interfaces;

internal sealed class WebSocketRelayChannelFactory : IRelayChannelFactory
{
    /// <summary>
    /// Called on every OpenAsync, so the base URI can differ between channels.
    /// </summary>
    private readonly Func<Uri> relayBase;

    public WebSocketRelayChannelFactory(Func<Uri> relayBase)
    {
        this.relayBase = relayBase;
    }

    public async Task<IRelayChannel> OpenAsync(
        string host,
        int port,
        bool encrypted,
        CancellationToken cancellationToken)
    {
        var socket = new ClientWebSocket();
        try
        {
            // Resolved relative to the base: if the base path lacks a trailing slash, its last
            // segment is replaced by relay. The host is escaped and encrypted is sent as 1 or 0.
            var uri = new Uri(relayBase(), $"relay?host={Uri.EscapeDataString(host)}&port={port}&encrypted={(encrypted ? 1 : 0)}");
            await socket.ConnectAsync(uri, cancellationToken).ConfigureAwait(false);
            return new Channel(socket);
        }
        catch
        {
            socket.Dispose();
            throw;
        }
    }

    private sealed class Channel : IRelayChannel, IAsyncDisposable
    {
        private readonly ClientWebSocket socket;

        public Channel(ClientWebSocket socket)
        {
            this.socket = socket;
        }

        public Task SendAsync(byte[] packet, CancellationToken cancellationToken)
        {
            return socket.SendAsync((ArraySegment<byte>)packet, WebSocketMessageType.Binary, true, cancellationToken);
        }

        public async Task<byte[]> ReceiveAsync(CancellationToken cancellationToken)
        {
            // A message may arrive in several frames, and each read appends at the current length,
            // so a message over 65536 bytes fills the buffer, ends the loop and throws.
            var buffer = new byte[65536];
            var length = 0;

            do
            {
                var received = await socket.ReceiveAsync(buffer.AsMemory(length), cancellationToken).ConfigureAwait(false);
                if (received.MessageType == WebSocketMessageType.Close)
                {
                    var description = socket.CloseStatusDescription;
                    throw new RelayClosedException(socket.CloseStatus, description);
                }

                length += received.Count;
                if (received.EndOfMessage)
                {
                    return buffer[..length];
                }
            } while (length < buffer.Length);

            throw new InvalidOperationException("packet too large");
        }

        public async ValueTask DisposeAsync()
        {
            try
            {
                if (socket.State == WebSocketState.Open)
                {
                    // The close handshake is capped at one second and only the output side is
                    // closed; the listed exceptions are swallowed so Dispose still runs.
                    using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(1));
                    await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "probe done", timeout.Token).ConfigureAwait(false);
                }
            }
            catch (Exception ex) when (ex is WebSocketException or OperationCanceledException or ObjectDisposedException)
            {
            }

            socket.Dispose();
        }
    }
}
