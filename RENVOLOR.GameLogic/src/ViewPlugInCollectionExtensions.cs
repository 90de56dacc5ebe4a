using RENVOLOR.GameLogic.Views;

namespace RENVOLOR.GameLogic;

/// <summary>
/// Looks up the view plug-ins of a player.
/// </summary>
public static class ViewPlugInCollectionExtensions
{
    /// <summary>
    /// Gets the view plug-in of the given type, if the player has one.
    /// </summary>
    /// <typeparam name="T">The type of the view plug-in.</typeparam>
    /// <param name="viewPlugIns">The view plug-ins of the player.</param>
    /// <returns>The view plug-in, or <c>null</c>.</returns>
    public static T? GetPlugIn<T>(this IEnumerable<IViewPlugIn> viewPlugIns)
        where T : class, IViewPlugIn => viewPlugIns.OfType<T>().FirstOrDefault();
}
