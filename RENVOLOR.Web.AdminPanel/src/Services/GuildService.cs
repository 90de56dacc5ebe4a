/*
 * Serves pages of guild list rows. Each page opens its own guild context, searches guilds by the
 * stored name filter with offset and count, then counts each guild's members. Setting a different
 * filter raises DataChanged so the list reloads.
 */
using RENVOLOR.Persistence;
using RENVOLOR.Web.Shared.Models;
using RENVOLOR.Web.Shared.Services;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// Provides the rows of the guild list, filtered by the guild name.
/// </summary>
public sealed class GuildService : IGuildService, IDataService<GuildListItem>
{
    private readonly IPersistenceContextProvider _persistenceContextProvider;
    private string? _searchFilter;

    /// <summary>
    /// Initializes a new instance of the <see cref="GuildService"/> class.
    /// </summary>
    /// <param name="persistenceContextProvider">The persistence context provider.</param>
    public GuildService(IPersistenceContextProvider persistenceContextProvider)
    {
        _persistenceContextProvider = persistenceContextProvider;
    }

    /// <inheritdoc />
    public event Action? DataChanged;

    /// <inheritdoc />
    public string? SearchFilter
    {
        get => _searchFilter;
        set
        {
            // Assigning the same filter again raises no event, so it causes no reload.
            if (_searchFilter != value)
            {
                _searchFilter = value;
                DataChanged?.Invoke();
            }
        }
    }

    /// <inheritdoc />
    public async Task<List<GuildListItem>> GetAsync(int offset, int count)
    {
        using var context = _persistenceContextProvider.CreateNewGuildContext();
        // A null filter is passed as an empty string.
        var guilds = await context.SearchGuildsAsync(_searchFilter ?? string.Empty, offset, count).ConfigureAwait(false);
        var result = new List<GuildListItem>(guilds.Count);
        foreach (var guild in guilds)
        {
            // Each guild costs one more query: a page of 20 guilds makes 1 search plus 20 member
            // lookups.
            var members = await context.GetMemberNamesAsync(guild.Id).ConfigureAwait(false);
            // The alliance id is set only when the alliance is a Guild entity; otherwise it stays
            // null while the name may still be filled.
            result.Add(new GuildListItem
            {
                Id = guild.Id,
                Name = guild.Name,
                Logo = guild.Logo,
                MemberCount = members.Count,
                Score = guild.Score,
                AllianceGuildId = (guild.AllianceGuild as RENVOLOR.DataModel.Entities.Guild)?.Id,
                AllianceName = guild.AllianceGuild?.Name,
            });
        }

        return result;
    }
}
