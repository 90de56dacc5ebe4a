using System.Collections.Generic;
using System.Threading;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic.PlugIns.ItemMarket;

namespace RENVOLOR.GameLogic.PlugIns.Economy;

/// <summary>
/// Reports assets which exist only outside game and storage: items listed on the market or in escrow, closed
/// personal store stock and items above a character's inventory, at trade or storage.
/// </summary>
public interface IEconomyExternalAssetProvider
{
    /// <summary>
    /// This covers only assets held outside game and storage, so callers add these totals to the
    /// in-game ones rather than replace them.
    /// </summary>
    ValueTask<IReadOnlyList<EconomyAccountTotals>> GetExternalAssetsAsync(CancellationToken cancellationToken);
}
