using System.Net.WebSockets;

/// <summary>The relay closed the channel; carries the close status and description it sent.</summary>
internal sealed class RelayClosedException : Exception
{
    public RelayClosedException(WebSocketCloseStatus? status, string? description)
        : base($"The relay closed the channel ({status?.ToString() ?? "no status"}{(string.IsNullOrEmpty(description) ? string.Empty : ": " + description)}).")
    {
        Status = status;
        Description = description;
    }

    public WebSocketCloseStatus? Status { get; }

    public string? Description { get; }
}
