namespace RENVOLOR.GameLogic;

/// <summary>
/// A party of players. The first member is the party master; the party holds at most <see cref="MaxPartySize"/> members
/// and dissolves when fewer than two remain.
/// </summary>
public class Party
{
    private readonly List<Player> members = new();

    private readonly PartyManager? manager;

    /// <summary>
    /// Initializes a new instance of the <see cref="Party"/> class.
    /// </summary>
    /// <param name="maxPartySize">The maximum number of members.</param>
    /// <param name="manager">The manager which keeps the party of disconnected members.</param>
    public Party(int maxPartySize, PartyManager? manager = null)
    {
        this.MaxPartySize = maxPartySize;
        this.manager = manager;
    }

    /// <summary>
    /// Gets the maximum number of members.
    /// </summary>
    public int MaxPartySize { get; }

    /// <summary>
    /// Gets the members of the party; the first one is the party master.
    /// </summary>
    public IList<Player> PartyList
    {
        get
        {
            lock (this.members)
            {
                return this.members.ToList();
            }
        }
    }

    /// <summary>
    /// Gets the party master, the first member.
    /// </summary>
    public Player? PartyMaster
    {
        get
        {
            lock (this.members)
            {
                return this.members.FirstOrDefault();
            }
        }
    }

    /// <summary>
    /// Adds the player to the party.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns><c>true</c> if the player joined; <c>false</c> if the party is full or the player is in another party.</returns>
    public ValueTask<bool> AddAsync(Player player)
    {
        lock (this.members)
        {
            if (this.members.Contains(player))
            {
                return ValueTask.FromResult(true);
            }

            if (this.members.Count >= this.MaxPartySize || (player.Party is not null && player.Party != this))
            {
                return ValueTask.FromResult(false);
            }

            this.members.Add(player);
            player.Party = this;
        }

        return ValueTask.FromResult(true);
    }

    /// <summary>
    /// Removes the player from the party. A party with a single member left is dissolved.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="disconnected">If set to <c>true</c>, the player left by disconnecting and rejoins on reconnect.</param>
    /// <returns>The task.</returns>
    public ValueTask RemoveAsync(Player player, bool disconnected = false)
    {
        List<Player> dissolved = new();
        lock (this.members)
        {
            if (!this.members.Remove(player))
            {
                return ValueTask.CompletedTask;
            }

            player.Party = null;
            if (this.members.Count < 2)
            {
                dissolved.AddRange(this.members);
                this.members.Clear();
            }
        }

        if (disconnected && dissolved.Count == 0 && player.SelectedCharacter is { } character)
        {
            this.manager?.RememberDisconnected(character.Name, this);
        }

        foreach (var member in dissolved)
        {
            member.Party = null;
        }

        return ValueTask.CompletedTask;
    }
}
