using RENVOLOR.GameLogic.Views;

namespace RENVOLOR.GameLogic;

/// <summary>
/// An object on a map whose observers, the players who see it, can be reached through their view plug-ins.
/// </summary>
public interface IObservable
{
    /// <summary>
    /// Calls the action on the view plug-in of the given type of each player who observes this object.
    /// </summary>
    /// <typeparam name="T">The type of the view plug-in.</typeparam>
    /// <param name="action">The action.</param>
    /// <param name="includeThis">If set to <c>true</c>, a player itself is reached as well.</param>
    /// <returns>The task.</returns>
    ValueTask ForEachWorldObserverAsync<T>(Func<T, ValueTask> action, bool includeThis)
        where T : class, IViewPlugIn;
}
