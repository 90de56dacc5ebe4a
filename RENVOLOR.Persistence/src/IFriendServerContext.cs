using RENVOLOR.Interfaces;

namespace RENVOLOR.Persistence;

/// <summary>
/// Persistence operations required by the character friend server.
/// </summary>
public interface IFriendServerContext : IContext
{
    /// <summary>
    /// Creates the friend entry for the pair (characterName, friendName). The names go in the same
    /// order that GetFriendByNamesAsync and DeleteAsync take to find and remove that entry.
    /// Swapping them refers to a different relationship.
    /// </summary>
    public ValueTask<Friend> CreateNewFriendAsync(string characterName, string friendName);

    /// <summary>
    /// Checks whether a character with the given name exists in the database. Case-insensitive.
    /// </summary>
    public ValueTask<bool> CharacterExistsAsync(string characterName);

    /// <summary>
    /// Returns the friend record for the relationship between
    /// <paramref name="characterName"/> and <paramref name="friendName"/>, or
    /// <see langword="null"/> when the friend entry is not present.
    /// CharacterName and FriendName match case-insensitively.
    /// </summary>
    public ValueTask<Friend> GetFriendByNamesAsync(string characterName, string friendName);

    /// <summary>
    /// Returns a lean view of every friend on the given character's list —
    /// the friend's name plus their online status.
    /// </summary>
    public ValueTask<IEnumerable<FriendViewItem>> GetFriendsAsync(Guid characterId);

    /// <summary>
    /// Returns only the printable names of the given character's friends.
    /// </summary>
    public ValueTask<IEnumerable<string>> GetFriendNamesAsync(Guid characterId);

    /// <summary>
    /// Removes the relationship. No-op when the friend entry does not exist.
    /// </summary>
    public ValueTask DeleteAsync(string characterName, string friendName);

    /// <summary>
    /// Returns the names of every character holding an un-answered friend
    /// request toward the given character.
    /// </summary>
    public ValueTask<IEnumerable<string>> GetOpenFriendRequesterNamesAsync(Guid characterId);
}
