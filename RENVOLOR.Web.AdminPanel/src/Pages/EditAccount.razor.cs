using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.GameLogic;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components.Toast;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Edits an account, or an object which belongs to it such as one of its characters
/// (<c>edit-account/{account}/{type}/{id}</c>), in a player context of its own; the account's page lists its
/// characters and adds new ones.
/// </summary>
[Authorize("RENVOLOR.Operator")]
public partial class EditAccount : ComponentBase, IDisposable
{
    private IContext? _context;
    private Account? _account;
    private object? _model;
    private Character? _newCharacter;
    private string _caption = string.Empty;
    private bool _loading = true;
    private bool _saving;

    /// <summary>Gets or sets the id of the account.</summary>
    [Parameter]
    public Guid AccountId { get; set; }

    /// <summary>Gets or sets the full name of the type of the edited object; <c>null</c> for the account.</summary>
    [Parameter]
    public string? TypeString { get; set; }

    /// <summary>Gets or sets the id of the edited object.</summary>
    [Parameter]
    public Guid? Id { get; set; }

    [Inject]
    private IPersistenceContextProvider PersistenceContextProvider { get; set; } = null!;

    [Inject]
    private IDataSource<GameConfiguration> DataSource { get; set; } = null!;

    [Inject]
    private IToastService ToastService { get; set; } = null!;

    /// <inheritdoc />
    public void Dispose() => _context?.Dispose();

    /// <inheritdoc />
    protected override async Task OnParametersSetAsync()
    {
        _loading = true;
        _newCharacter = null;
        _context?.Dispose();
        var context = _context = PersistenceContextProvider.CreateNewPlayerContext(await DataSource.GetOwnerAsync().ConfigureAwait(true));
        var type = ConfigurationTypes.Find(TypeString) ?? typeof(Account);
        try
        {
            _account = await context.GetByIdAsync<Account>(AccountId).ConfigureAwait(true);
            _model = _account is null || type == typeof(Account) || Id is not { } id
                ? _account
                : _account.Characters.FirstOrDefault(c => c.GetId() == id) ?? await context.GetByIdAsync(id, type).ConfigureAwait(true);
        }
        catch (ObjectDisposedException)
        {
            // The page was left, or shows another object, while this loaded: its context ended with it.
            return;
        }

        _caption = _model switch
        {
            null => "Account",
            Account account => $"Account: {account.LoginName}",
            _ => $"{type.Name}: {RENVOLOR.Web.Shared.Inputs.LookupField<object>.CaptionOf(_model)}",
        };
        _loading = false;
    }

    private async Task SaveAsync()
    {
        _saving = true;
        try
        {
            await _context!.SaveChangesAsync().ConfigureAwait(true);
            ToastService.ShowSuccess("Saved.");
        }
        catch (Exception ex)
        {
            ToastService.ShowError(ex.Message);
        }
        finally
        {
            _saving = false;
        }
    }

    private void CreateCharacter()
    {
        // The new character stays out of the page's context until its form adds it to the account, so that the
        // account's Save doesn't write it.
        _newCharacter = (Character)_context!.CreateNewDetached(typeof(Character));
    }

    private async Task AddCharacterAsync()
    {
        var character = _newCharacter!;
        var missing = new[] { ("name", string.IsNullOrWhiteSpace(character.Name)), ("class", character.CharacterClass is null), ("map", (character.CurrentMap ?? character.CharacterClass?.HomeMap) is null) }
            .Where(field => field.Item2).Select(field => field.Item1).ToList();
        if (missing.Count > 0)
        {
            ToastService.ShowError($"A character needs a {string.Join(", ", missing)}.");
            return;
        }

        // A new character gets an inventory of its own, never one of another character.
        character.Inventory = _context!.CreateNew<ItemStorage>();
        CharacterInitialization.InitializeNewCharacter(_context!, character, character.CharacterClass!);
        character.CharacterSlot = (byte)_account!.Characters.Count;
        _account.Characters.Add(character);
        _newCharacter = null;
        await SaveAsync().ConfigureAwait(true);
    }

    private void CancelCharacter()
    {
        _newCharacter = null;
    }
}
