/*
 * Holds one guild member's name, server and position in a guild list.
 */
namespace RENVOLOR.Interfaces;

public class GuildListEntry
{
    public string PlayerName { get; set; }

    public byte ServerId { get; set; }

    public GuildPosition PlayerPosition { get; set; }
}
