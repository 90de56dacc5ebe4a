using Microsoft.AspNetCore.Components;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.Web.AdminPanel.Auth;
using RENVOLOR.Web.Shared.Components.Modal;

namespace RENVOLOR.Web.AdminPanel.Services;

/// <summary>
/// Lists, creates, rotates and revokes the API keys of external tools (MCP, website bridge) and edits the
/// tool groups a key is restricted to. Only the hash of a key is stored; a new key is returned once.
/// </summary>
public sealed class ApiKeyManagementService
{
    private static readonly string[] Roles = [AdminRoles.Viewer, AdminRoles.Operator, AdminRoles.CashShop, AdminRoles.Administrator];

    private readonly IApiKeyRepository _keys;
    private readonly IModalService _modalService;

    /// <summary>
    /// Initializes a new instance of the <see cref="ApiKeyManagementService"/> class.
    /// </summary>
    /// <param name="keys">The repository of the API keys.</param>
    /// <param name="modalService">The modal service, which shows the dialogs.</param>
    public ApiKeyManagementService(IApiKeyRepository keys, IModalService modalService)
    {
        _keys = keys;
        _modalService = modalService;
    }

    /// <summary>Gets all API keys.</summary>
    /// <returns>The keys.</returns>
    public async Task<IList<ApiKey>> GetKeysAsync() => await _keys.GetAllAsync().ConfigureAwait(false);

    /// <summary>
    /// Asks for the name, the role and the allowed tool groups of a new key in a dialog and creates the key
    /// when the dialog is confirmed.
    /// </summary>
    /// <returns>The new key, which is shown only this once; <c>null</c>, if none was created.</returns>
    public async Task<string?> CreateNewInModalDialogAsync()
    {
        string name = string.Empty, role = AdminRoles.Viewer, toolGroups = string.Empty;
        RenderFragment content = builder =>
        {
            var sequence = 0;
            builder.OpenElement(sequence++, "label");
            builder.AddAttribute(sequence++, "class", "form-label w-100");
            builder.AddContent(sequence++, "Name");
            builder.OpenElement(sequence++, "input");
            builder.AddAttribute(sequence++, "class", "form-control");
            builder.AddAttribute(sequence++, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => name = e.Value?.ToString() ?? string.Empty));
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(sequence++, "label");
            builder.AddAttribute(sequence++, "class", "form-label w-100");
            builder.AddContent(sequence++, "Role");
            builder.OpenElement(sequence++, "select");
            builder.AddAttribute(sequence++, "class", "form-select");
            builder.AddAttribute(sequence++, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => role = e.Value?.ToString() ?? AdminRoles.Viewer));
            foreach (var option in Roles)
            {
                builder.OpenElement(sequence, "option");
                builder.AddAttribute(sequence + 1, "value", option);
                builder.AddContent(sequence + 2, option);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            this.AddToolGroupsInput(builder, sequence + 3, toolGroups, v => toolGroups = v);
        };

        if (!await _modalService.ShowAsync("New API key", content).ConfigureAwait(true)
            || string.IsNullOrWhiteSpace(name)
            || !AdminToolGroups.IsValid(toolGroups))
        {
            return null;
        }

        var key = ApiKeyGenerator.GenerateKey();
        await _keys.AddAsync(new ApiKey
        {
            Id = Guid.NewGuid(),
            Name = name.Trim(),
            KeyHash = ApiKeyGenerator.Hash(key),
            KeyPrefix = ApiKeyGenerator.GetVisiblePrefix(key),
            Roles = Roles.Contains(role) ? role : AdminRoles.Viewer,
            AllowedToolGroups = toolGroups.Trim(),
        }).ConfigureAwait(true);
        return key;
    }

    /// <summary>
    /// Edits the tool groups the key is restricted to in a dialog.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <returns><c>true</c>, if valid tool groups were saved.</returns>
    public async Task<bool> EditToolGroupsAsync(ApiKey key)
    {
        var toolGroups = key.AllowedToolGroups;
        RenderFragment content = builder => this.AddToolGroupsInput(builder, 0, toolGroups, v => toolGroups = v);
        if (!await _modalService.ShowAsync($"Tools of '{key.Name}'", content).ConfigureAwait(true)
            || !AdminToolGroups.IsValid(toolGroups))
        {
            return false;
        }

        key.AllowedToolGroups = toolGroups.Trim();
        await _keys.UpdateAsync(key).ConfigureAwait(true);
        return true;
    }

    /// <summary>
    /// Replaces the key by a new one after a confirmation; the old key stops working.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <returns>The new key, which is shown only this once; <c>null</c>, if it wasn't rotated.</returns>
    public async Task<string?> RotateAsync(ApiKey key)
    {
        RenderFragment content = builder => builder.AddContent(0, $"Replace the key '{key.Name}'? The current key stops working at once.");
        if (!await _modalService.ShowAsync("Rotate API key", content).ConfigureAwait(true))
        {
            return null;
        }

        var newKey = ApiKeyGenerator.GenerateKey();
        key.KeyHash = ApiKeyGenerator.Hash(newKey);
        key.KeyPrefix = ApiKeyGenerator.GetVisiblePrefix(newKey);
        await _keys.UpdateAsync(key).ConfigureAwait(true);
        return newKey;
    }

    /// <summary>
    /// Revokes the key after a confirmation.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <returns><c>true</c>, if the key was deleted.</returns>
    public async Task<bool> DeleteAsync(ApiKey key)
    {
        RenderFragment content = builder => builder.AddContent(0, $"Revoke the key '{key.Name}'?");
        if (!await _modalService.ShowAsync("Revoke API key", content).ConfigureAwait(true))
        {
            return false;
        }

        await _keys.DeleteAsync(key).ConfigureAwait(true);
        return true;
    }

    private void AddToolGroupsInput(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder, int sequence, string value, Action<string> set)
    {
        builder.OpenElement(sequence, "label");
        builder.AddAttribute(sequence + 1, "class", "form-label w-100");
        builder.AddContent(sequence + 2, ApiKeyToolGroupResources.Caption);
        builder.OpenElement(sequence + 3, "input");
        builder.AddAttribute(sequence + 4, "class", "form-control font-monospace");
        builder.AddAttribute(sequence + 5, "value", value);
        builder.AddAttribute(sequence + 6, "placeholder", "player_*, server_status");
        builder.AddAttribute(sequence + 7, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => set(e.Value?.ToString() ?? string.Empty)));
        builder.CloseElement();
        builder.CloseElement();
    }
}
