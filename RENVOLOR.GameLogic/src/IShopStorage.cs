using Nito.AsyncEx;

namespace RENVOLOR.GameLogic;

/// <summary>
/// The storage of the personal shop of a player.
/// </summary>
public interface IShopStorage : IStorage
{
    /// <summary>
    /// Gets the lock which is held while the shop is changed or something is bought from it.
    /// </summary>
    AsyncLock StoreLock { get; }

    /// <summary>
    /// Gets or sets a value indicating whether the shop is open.
    /// </summary>
    bool StoreOpen { get; set; }
}
