/*
 * Immutable pairing of a guild id with a member's position in it.
 */
namespace RENVOLOR.Interfaces;

public class GuildMemberStatus(uint guildId, GuildPosition position)
{
	public uint GuildId { get; } = guildId;
	public GuildPosition Position { get; } = position;
}
