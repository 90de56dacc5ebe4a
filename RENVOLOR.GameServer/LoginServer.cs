namespace RENVOLOR.GameServer;

using RENVOLOR.Interfaces;

/// <summary>
/// Keeps which account is logged in on which game server of this host, so that an account is in the
/// game only once, and lets a tool reserve an account which is offline while it changes it.
/// </summary>
public sealed class LoginServer : ILoginServer
{
    private readonly Dictionary<string, byte> _loggedIn = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<string, int> _reservations = new(StringComparer.OrdinalIgnoreCase);
    private readonly object _lock = new();

    /// <summary>
    /// Logs the account in on the game server; false if it is logged in already or reserved.
    /// </summary>
    public bool TryLogin(string accountName, byte serverId)
    {
        lock (this._lock)
        {
            return !this._reservations.ContainsKey(accountName) && this._loggedIn.TryAdd(accountName, serverId);
        }
    }

    /// <summary>
    /// Logs the account out.
    /// </summary>
    public void Logout(string accountName)
    {
        lock (this._lock)
        {
            this._loggedIn.Remove(accountName);
        }
    }

    /// <inheritdoc />
    public ValueTask<IDictionary<string, byte>> GetSnapshotAsync()
    {
        lock (this._lock)
        {
            return ValueTask.FromResult<IDictionary<string, byte>>(new Dictionary<string, byte>(this._loggedIn, StringComparer.OrdinalIgnoreCase));
        }
    }

    /// <inheritdoc />
    public ValueTask<bool> TryReserveAccountAsync(string accountName, int reservationId)
    {
        lock (this._lock)
        {
            return ValueTask.FromResult(!this._loggedIn.ContainsKey(accountName) && this._reservations.TryAdd(accountName, reservationId));
        }
    }

    /// <inheritdoc />
    public ValueTask<bool> ReleaseAccountReservationAsync(string accountName, int reservationId)
    {
        lock (this._lock)
        {
            return ValueTask.FromResult(this._reservations.TryGetValue(accountName, out var id) && id == reservationId && this._reservations.Remove(accountName));
        }
    }
}
