namespace RENVOLOR.GameLogic.Views.Messenger;

/// <summary>
/// The view which updates the online state of a friend.
/// </summary>
public interface IFriendStateUpdatePlugIn : IViewPlugIn
{
    /// <summary>
    /// Updates the state.
    /// </summary>
    /// <param name="friend">The name of the friend.</param>
    /// <param name="serverId">The server of the friend; byte.MaxValue when offline.</param>
    ValueTask FriendStateUpdateAsync(string friend, int serverId);
}
