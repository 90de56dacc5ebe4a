namespace RENVOLOR.Web.Shared.Services;

/// <summary>
/// The service behind the guild list; its rows come through <see cref="IDataService{T}"/> of
/// <see cref="Models.GuildListItem"/>.
/// </summary>
public interface IGuildService
{
    /// <summary>
    /// Gets or sets the text which the shown guilds' names contain; <c>null</c> or empty shows all.
    /// </summary>
    string? SearchFilter { get; set; }
}
