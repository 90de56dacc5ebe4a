/*
 * Serves the friend server's reads and writes over friend rows. Character names are first turned
 * into character ids; friend rows are then matched by those ids or joined back to the characters
 * table to get names. New and removed friend rows only change tracked state, through the base
 * class's CreateNew and the context's Remove. So nothing reaches the database until the base
 * class's SaveChangesAsync runs.
 */
namespace RENVOLOR.Persistence.EntityFramework;

using Microsoft.EntityFrameworkCore;
using RENVOLOR.Interfaces;

/// <summary>
/// The context of the friend server: the friend entries between characters.
/// </summary>
internal class FriendServerContext : EntityFrameworkContextBase, IFriendServerContext
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FriendServerContext"/> class.
    /// </summary>
    /// <param name="context">The database context.</param>
    public FriendServerContext(DbContext context)
        : base(context)
    {
    }

    /// <summary>
    /// Queries on these sets go to the database, so a friend or character that was added but not
    /// yet saved is not found by them.
    /// </summary>
    private IQueryable<Model.Character> Characters => this.Context.Set<Model.Character>();

    private IQueryable<Model.Friend> Friends => this.Context.Set<Model.Friend>();

    /// <inheritdoc />
    public async ValueTask<Friend> CreateNewFriendAsync(string characterName, string friendName)
    {
        // Both names must resolve before any row is created. An unknown name throws
        // ArgumentException that names the failing parameter, and in that case nothing is added to
        // the context.
        var characterId = await this.GetCharacterIdAsync(characterName).ConfigureAwait(false)
                          ?? throw new ArgumentException($"The character {characterName} does not exist.", nameof(characterName));
        // The friend name is checked only after the character name has resolved. When both names
        // are unknown, the exception names characterName.
        var friendId = await this.GetCharacterIdAsync(friendName).ConfigureAwait(false)
                       ?? throw new ArgumentException($"The character {friendName} does not exist.", nameof(friendName));
        // CreateNew resolves the entity class, creates it and adds it to the context as Added, so
        // this row is written by the next SaveChangesAsync.
        var friend = this.CreateNew<Model.Friend>();
        friend.CharacterId = characterId;
        friend.FriendId = friendId;
        // A new row starts as an open request. Accepted is not set here, so it keeps the entity's
        // own default.
        friend.RequestOpen = true;
        return friend;
    }

    /// <inheritdoc />
    public async ValueTask<bool> CharacterExistsAsync(string characterName)
        => await this.GetCharacterIdAsync(characterName).ConfigureAwait(false) is not null;

    /// <inheritdoc />
    public async ValueTask<Friend> GetFriendByNamesAsync(string characterName, string friendName)
    {
        // Unlike CreateNewFriendAsync, an unknown name does not throw here. The id simply stays
        // null.
        var characterId = await this.GetCharacterIdAsync(characterName).ConfigureAwait(false);
        var friendId = await this.GetCharacterIdAsync(friendName).ConfigureAwait(false);
        // With a null id or no matching row, FirstOrDefaultAsync gives null, and the
        // null-forgiving operator passes that null on despite the non-nullable return type.
        return (await this.Friends.FirstOrDefaultAsync(f => f.CharacterId == characterId && f.FriendId == friendId).ConfigureAwait(false))!;
    }

    /// <inheritdoc />
    public async ValueTask<IEnumerable<FriendViewItem>> GetFriendsAsync(Guid characterId)
        => await this.Friends.AsNoTracking()
            .Where(f => f.CharacterId == characterId)
            .Join(this.Characters, f => f.CharacterId, c => c.Id, (f, c) => new { f, CharacterName = c.Name })
            .Join(this.Characters, x => x.f.FriendId, c => c.Id, (x, c) => new { x.f, x.CharacterName, FriendName = c.Name })
            .Select(x => new FriendViewItem(x.CharacterName, x.FriendName)
            {
                Id = x.f.Id,
                CharacterId = x.f.CharacterId,
                FriendId = x.f.FriendId,
                Accepted = x.f.Accepted,
                RequestOpen = x.f.RequestOpen,
            })
            .ToListAsync().ConfigureAwait(false);

    /// <inheritdoc />
    public async ValueTask<IEnumerable<string>> GetFriendNamesAsync(Guid characterId)
        => await this.Friends.Where(f => f.CharacterId == characterId)
            .Join(this.Characters, f => f.FriendId, c => c.Id, (f, c) => c.Name)
            .ToListAsync().ConfigureAwait(false);

    /// <inheritdoc />
    public async ValueTask DeleteAsync(string characterName, string friendName)
    {
        // Nothing happens if either name or the friend row is missing. The pattern match skips the
        // Remove.
        if (await this.GetFriendByNamesAsync(characterName, friendName).ConfigureAwait(false) is { } friend)
        {
            // Remove only marks the tracked row as Deleted. It leaves the database with the next
            // SaveChangesAsync.
            this.Context.Remove(friend);
        }
    }

    /// <inheritdoc />
    public async ValueTask<IEnumerable<string>> GetOpenFriendRequesterNamesAsync(Guid characterId)
        => await this.Friends.Where(f => f.FriendId == characterId && f.RequestOpen)
            .Join(this.Characters, f => f.CharacterId, c => c.Id, (f, c) => c.Name)
            .ToListAsync().ConfigureAwait(false);

    private async ValueTask<Guid?> GetCharacterIdAsync(string characterName)
    {
        // Both sides are lowered, so the match ignores case: an input written in capitals finds
        // the same character as its lowercase form.
        var name = characterName.ToLower();
        // Projecting to Guid? makes an unmatched name come back as null instead of Guid.Empty.
        // CharacterExistsAsync and the create and lookup methods rely on that null.
        return await this.Characters.Where(c => c.Name.ToLower() == name).Select(c => (Guid?)c.Id).FirstOrDefaultAsync().ConfigureAwait(false);
    }
}
