namespace RENVOLOR.Interfaces;

/// <summary>
/// Knows which account is logged in on which game server, and lets a tool reserve an account
/// that is offline so nobody logs in while it is changed.
/// </summary>
public interface ILoginServer
{
    /// <summary>
    /// Gets the logged in accounts by login name, with the id of the game server they are on.
    /// </summary>
    ValueTask<IDictionary<string, byte>> GetSnapshotAsync();

    /// <summary>
    /// Reserves an account which is not logged in. False if it is logged in or reserved.
    /// </summary>
    ValueTask<bool> TryReserveAccountAsync(string accountName, int reservationId);

    /// <summary>
    /// Releases the reservation; false if the account was not reserved with this id.
    /// </summary>
    ValueTask<bool> ReleaseAccountReservationAsync(string accountName, int reservationId);
}
