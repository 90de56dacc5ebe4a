/*
 * Holds a guild's display data and score, with optional references to one hostile guild and one
 * allied guild.
 */
namespace RENVOLOR.Interfaces;

public class Guild
{
	public string Name { get; set; }
	public byte[] Logo { get; set; }
	public int Score { get; set; }
	public string Notice { get; set; }
	public virtual Guild? Hostility { get; set; }
	public virtual Guild? AllianceGuild { get; set; }
}
