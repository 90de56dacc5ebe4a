using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Shows a guild (<c>guild/{id}</c>, the link of the guild list): its values, alliance, hostility and members, as stored.
/// </summary>
[Authorize]
public partial class EditGuild : ComponentBase
{
    private Guild? _guild;
    private List<(string Name, RENVOLOR.Interfaces.GuildPosition Status)> _members = [];
    private string _caption = "Guild";
    private bool _loading = true;

    /// <summary>Gets or sets the id of the guild.</summary>
    [Parameter]
    public Guid Id { get; set; }

    [Inject]
    private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;

    /// <inheritdoc />
    protected override async Task OnParametersSetAsync()
    {
        _loading = true;
        using var context = PersistenceContextProvider.CreateNewGuildContext();
        _guild = await context.GetByIdAsync<Guild>(Id).ConfigureAwait(true);
        var names = await context.GetMemberNamesAsync(Id).ConfigureAwait(true);
        _members = _guild?.Members.Select(m => (names.GetValueOrDefault(m.GetId()) ?? m.GetId().ToString(), m.Status)).ToList() ?? [];
        _caption = _guild is null ? "Guild" : $"Guild: {_guild.Name}";
        _loading = false;
    }
}
