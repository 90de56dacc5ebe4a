using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using RENVOLOR.DataModel;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Services;
using RENVOLOR.Web.Shared.Components.Toast;

namespace RENVOLOR.Web.AdminPanel.Pages;

/// <summary>
/// Edits one object of the game configuration (<c>edit-config/{type}/{id}</c>) in the persistence context of the
/// configuration, with a field for each of its properties. Without an id, it edits the game configuration itself, or
/// the first object of the type, e.g. the system configuration. Its address ending with <c>/hide-collections</c> leaves
/// out its lists (the general page of the game configuration).
/// </summary>
[Authorize("RENVOLOR.Administrator")]
public partial class EditConfig : ComponentBase, IDisposable
{
    private IContext? _context;
    private object? _model;
    private string _caption = string.Empty;
    private string? _message;
    private bool _loading = true;
    private bool _saving;
    private bool _hideCollections;
    private EditContext? _storeEditContext;
    private ItemStorage? _addedStore;

    /// <summary>Gets or sets the full name of the type of the edited object.</summary>
    [Parameter]
    public string TypeString { get; set; } = string.Empty;

    /// <summary>Gets or sets the id of the edited object.</summary>
    [Parameter]
    public Guid? Id { get; set; }

    [Inject]
    private IDataSource<GameConfiguration> DataSource { get; set; } = null!;

    [Inject]
    private IToastService ToastService { get; set; } = null!;

    [Inject]
    private NavigationManager Navigation { get; set; } = null!;

    /// <inheritdoc />
    protected override async Task OnParametersSetAsync()
    {
        TakeOutNewStore();
        _loading = true;
        _model = null;
        _hideCollections = Navigation.Uri.EndsWith("/hide-collections", StringComparison.Ordinal);
        var type = ConfigurationTypes.Find(TypeString);
        _caption = type is null ? TypeString : ModelResourceProvider.GetTypeCaption(type);
        if (type is null)
        {
            _message = $"There is no configuration type {TypeString}.";
            _loading = false;
            return;
        }

        var owner = await DataSource.GetOwnerAsync().ConfigureAwait(true);
        _context = await DataSource.GetContextAsync().ConfigureAwait(true);
        _model = Id is { } id
            ? DataSource.Get(id) ?? await _context.GetByIdAsync(id, type).ConfigureAwait(true)
            : type.IsInstanceOfType(owner) ? owner : (await _context.GetAsync(type).ConfigureAwait(true)).Cast<object>().FirstOrDefault();
        _message = $"No {_caption} with this id was found.";
        if (_model is not null && RENVOLOR.Web.Shared.Inputs.LookupField<object>.CaptionOf(_model) is { } name && name != _model.GetType().ToString())
        {
            _caption = $"{_caption}: {name}";
        }

        _loading = false;
    }

    /// <summary>
    /// The store of a merchant is edited in place, as a member of the NPC: its items added, edited and removed here and
    /// written by the page's save. The data model doesn't make it a member of the NPC's aggregate (the store is an
    /// item storage, as the characters' inventories), so the page does it for the NPC's page only.
    /// </summary>
    private EditContext StoreEditContext(ItemStorage store)
        => _storeEditContext?.Model == store ? _storeEditContext : _storeEditContext = new EditContext(store);

    private void AddStore(MonsterDefinition merchant) => merchant.MerchantStore = _addedStore = _context!.CreateNew<ItemStorage>();

    /// <inheritdoc />
    public void Dispose() => TakeOutNewStore();

    /// <summary>
    /// The store is added to the shared configuration: added here and not saved, it would stay there, to be written by
    /// another page's save. As the members which <see cref="RENVOLOR.Web.Shared.Components.Form.AutoFields"/> added, it
    /// is taken out of the NPC and of the context instead when the page is left or shows another object. Only the store
    /// which this page added: another session's page of the same NPC may hold one that it hasn't saved yet.
    /// </summary>
    private void TakeOutNewStore()
    {
        if (_model is MonsterDefinition { MerchantStore: { } store } merchant && store == _addedStore && _context!.IsNew(store))
        {
            _context.Detach(store);
            merchant.MerchantStore = null;
        }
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
}
