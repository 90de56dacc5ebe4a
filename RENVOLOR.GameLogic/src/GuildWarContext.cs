namespace RENVOLOR.GameLogic;

/// <summary>
/// The side of a guild war a player fights on.
/// </summary>
public enum GuildWarTeam
{
    /// <summary>
    /// The first guild's team.
    /// </summary>
    One,

    /// <summary>
    /// The second guild's team.
    /// </summary>
    Two,
}

/// <summary>
/// The score of a guild war, shared by all its players.
/// </summary>
public sealed class GuildWarScore
{
    private int firstGuildScore;

    private int secondGuildScore;

    /// <summary>
    /// Gets the score of the first guild.
    /// </summary>
    public int FirstGuildScore => this.firstGuildScore;

    /// <summary>
    /// Gets the score of the second guild.
    /// </summary>
    public int SecondGuildScore => this.secondGuildScore;

    /// <summary>
    /// Adds points to the score of the first guild.
    /// </summary>
    /// <param name="points">The points.</param>
    public void IncreaseFirstGuildScore(byte points) => Interlocked.Add(ref this.firstGuildScore, points);

    /// <summary>
    /// Adds points to the score of the second guild.
    /// </summary>
    /// <param name="points">The points.</param>
    public void IncreaseSecondGuildScore(byte points) => Interlocked.Add(ref this.secondGuildScore, points);
}

/// <summary>
/// The part a player takes in a guild war: the team and the war's score.
/// </summary>
/// <param name="Team">The team of the player.</param>
/// <param name="Score">The score of the war, the same instance for both teams.</param>
public sealed record GuildWarContext(GuildWarTeam Team, GuildWarScore Score);
