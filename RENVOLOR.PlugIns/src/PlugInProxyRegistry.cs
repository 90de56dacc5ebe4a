namespace RENVOLOR.PlugIns;

using System.Collections.Concurrent;

/// <summary>
/// Holds the factories of the proxies of the plug-in points. Each proxy registers itself here at module load;
/// <see cref="PlugInManager.GetPlugInPoint{T}"/> creates the proxy of a point over its manager.
/// </summary>
public static class PlugInProxyRegistry
{
    private static readonly ConcurrentDictionary<Type, Func<PlugInManager, object>> Factories = new();

    /// <summary>
    /// Registers the factory of the proxy of a plug-in point.
    /// </summary>
    /// <typeparam name="TPlugInPoint">The interface of the plug-in point.</typeparam>
    /// <param name="factory">Creates the proxy over the given manager.</param>
    public static void Register<TPlugInPoint>(Func<PlugInManager, TPlugInPoint> factory)
        where TPlugInPoint : class
    {
        Factories[typeof(TPlugInPoint)] = factory;
    }

    /// <summary>
    /// Creates the proxy of a plug-in point.
    /// </summary>
    /// <typeparam name="TPlugInPoint">The interface of the plug-in point.</typeparam>
    /// <param name="manager">The manager of the plug-ins.</param>
    /// <returns>The proxy; <c>null</c>, if no proxy is registered for the point.</returns>
    internal static TPlugInPoint? CreateProxy<TPlugInPoint>(PlugInManager manager)
        where TPlugInPoint : class
    {
        return Factories.TryGetValue(typeof(TPlugInPoint), out var factory) ? (TPlugInPoint)factory(manager) : null;
    }
}
