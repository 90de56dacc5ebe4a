/*
 * Adds display names to a friend row; inherited fields keep their defaults.
 */
namespace RENVOLOR.Interfaces;

public class FriendViewItem(string characterName, string friendName) : Friend
{
    public string CharacterName { get; set; } = characterName;
    public string FriendName { get; set; } = friendName;
}
