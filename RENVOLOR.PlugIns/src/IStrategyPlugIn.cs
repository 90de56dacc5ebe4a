namespace RENVOLOR.PlugIns;

/// <summary>
/// A plug-in which is selected as a strategy by its <see cref="Key"/>, see <see cref="PlugInManager.GetStrategy{TKey, TPlugIn}(TKey)"/>.
/// </summary>
/// <typeparam name="TKey">The type of the key.</typeparam>
public interface IStrategyPlugIn<TKey>
{
    /// <summary>
    /// Gets the key by which this strategy is selected.
    /// </summary>
    TKey Key { get; }
}
