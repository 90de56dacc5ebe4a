using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.DataModel.Entities;
using RENVOLOR.Persistence;
using RENVOLOR.Web.AdminPanel.Operations;
using RENVOLOR.Web.Shared.Components.Modal;
using RENVOLOR.Web.Shared.Components.Toast;
using RENVOLOR.Web.Shared.Services;

namespace RENVOLOR.Web.AdminPanel;

/// <summary>
/// Provides the rows of the account list, filtered by the login name, and creates new accounts.
/// </summary>
public sealed class AccountService : IDataService<Account>
{
    private readonly IPersistenceContextProvider _persistenceContextProvider;
    private readonly IDataSource<GameConfiguration> _configurations;
    private readonly AccountWriteOperations _writeOperations;
    private readonly IModalService _modalService;
    private readonly IToastService _toastService;
    private string? _searchFilter;

    /// <summary>
    /// Initializes a new instance of the <see cref="AccountService"/> class.
    /// </summary>
    /// <param name="persistenceContextProvider">The persistence context provider.</param>
    /// <param name="configurations">The source of the game configuration.</param>
    /// <param name="writeOperations">The account write operations, which create the accounts.</param>
    /// <param name="modalService">The modal service, which shows the creation dialog.</param>
    /// <param name="toastService">The toast service, which shows why a creation was refused.</param>
    public AccountService(IPersistenceContextProvider persistenceContextProvider, IDataSource<GameConfiguration> configurations, AccountWriteOperations writeOperations, IModalService modalService, IToastService toastService)
    {
        _toastService = toastService;
        _persistenceContextProvider = persistenceContextProvider;
        _configurations = configurations;
        _writeOperations = writeOperations;
        _modalService = modalService;
    }

    /// <inheritdoc />
    public event Action? DataChanged;

    /// <summary>
    /// Gets or sets the text which the shown login names contain; <c>null</c> or empty shows all.
    /// </summary>
    public string? SearchFilter
    {
        get => _searchFilter;
        set
        {
            if (_searchFilter != value)
            {
                _searchFilter = value;
                DataChanged?.Invoke();
            }
        }
    }

    /// <inheritdoc />
    public async Task<List<Account>> GetAsync(int offset, int count)
    {
        var configuration = await _configurations.GetOwnerAsync(default).ConfigureAwait(false);
        using var context = _persistenceContextProvider.CreateNewPlayerContext(configuration);
        var (accounts, _) = await context.SearchAccountPageAsync(_searchFilter, null, offset, count).ConfigureAwait(false);
        return accounts.ToList();
    }

    /// <summary>
    /// Asks for the login name, password and e-mail address of a new account in a dialog and creates it when
    /// the dialog is confirmed.
    /// </summary>
    public async Task CreateNewInModalDialogAsync()
    {
        string loginName = string.Empty, password = string.Empty, email = string.Empty;
        RenderFragment content = builder =>
        {
            var sequence = 0;
            void Input(string label, string type, string value, Action<string> set)
            {
                builder.OpenElement(sequence++, "label");
                builder.AddAttribute(sequence++, "class", "form-label w-100");
                builder.AddContent(sequence++, label);
                builder.OpenElement(sequence++, "input");
                builder.AddAttribute(sequence++, "class", "form-control");
                builder.AddAttribute(sequence++, "type", type);
                builder.AddAttribute(sequence++, "value", value);
                builder.AddAttribute(sequence++, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => set(e.Value?.ToString() ?? string.Empty)));
                builder.CloseElement();
                builder.CloseElement();
            }

            Input("Login name", "text", loginName, v => loginName = v);
            Input("Password", "password", password, v => password = v);
            Input("E-mail", "email", email, v => email = v);
        };

        if (!await _modalService.ShowAsync("New account", content).ConfigureAwait(true))
        {
            return;
        }

        JsonObject result;
        try
        {
            result = await _writeOperations.CreateAsync(loginName, password, email, CancellationToken.None).ConfigureAwait(true);
        }
        catch (AdminOperationException ex)
        {
            _toastService.ShowError(ex.Message);
            return;
        }

        if (result["Status"]?.ToString() == "created")
        {
            DataChanged?.Invoke();
        }
    }
}
