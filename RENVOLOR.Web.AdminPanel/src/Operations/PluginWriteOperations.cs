/*
 * Previews and applies administrator changes to one installed plugin's stored entry in the active
 * game configuration. A change can be its active flag, a scalar settings patch, or a whole
 * settings document from the graphical panel. The three public operations and the audit revert all
 * funnel into ChangeAsync. It resolves the plugin, loads its single PlugInConfiguration, builds a
 * before/after diff with SHA-256 state fingerprints, and hands a commit closure to
 * AdminChangeExecution.RunAsync. A revert replays a recorded before-state only when the current
 * fingerprint still equals the audited after-state fingerprint.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using RENVOLOR.Persistence;
using RENVOLOR.Persistence.AdminAuth;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Web.AdminPanel.Operations;

/// <summary>
/// Each public operation runs ChangeAsync with exactly one kind of change set: an active flag, a
/// patch, or a panel document.
/// </summary>
public sealed class PluginWriteOperations
{
    /// <summary>
    /// Collaborators are injected once through the constructor and shared by every operation call.
    /// </summary>
    private IPersistenceContextProvider _persistence;
    private IDataSource<global::RENVOLOR.DataModel.Configuration.GameConfiguration> _configurations;
    private PlugInManager _plugins;
    private AdminOperationExecutor _executor;
    private AdminChangeConfirmation _confirmations;
    private AdminWriteSettings _settings;

    public PluginWriteOperations(IPersistenceContextProvider persistence, IDataSource<global::RENVOLOR.DataModel.Configuration.GameConfiguration> configurations, PlugInManager plugins, AdminOperationExecutor executor, AdminChangeConfirmation confirmations, AdminWriteSettings settings)
    {
        _persistence = persistence;
        _configurations = configurations;
        _plugins = plugins;
        _executor = executor;
        _confirmations = confirmations;
        _settings = settings;
    }

    /// <summary>
    /// Passes no patch, so the commit only writes IsActive and the recorded operation name is
    /// plugins_set_active.
    /// </summary>
    [AdminOperation(AdminRole.Administrator, ReadOnly = false)]
    public async ValueTask<JsonObject> SetActiveAsync(Guid pluginId, bool active, bool apply = false, string? confirmationToken = null, CancellationToken cancellationToken = default) => await ChangeAsync(pluginId, active, null, apply, confirmationToken, cancellationToken);

    /// <summary>
    /// Passes a null active flag, so the commit writes the merged settings JSON and leaves IsActive
    /// as stored.
    /// </summary>
    [AdminOperation(AdminRole.Administrator, ReadOnly = false)]
    public async ValueTask<JsonObject> UpdateConfigurationAsync(Guid pluginId, string patch, bool apply, string? confirmationToken, CancellationToken cancellationToken) => await ChangeAsync(pluginId, null, patch, apply, confirmationToken, cancellationToken);

    [AdminOperation(AdminRole.Administrator, ReadOnly = false)]
    [NotExposedToAgents("The graphical editor includes nested settings and credentials. Agents use plugins_update_configuration with a restricted scalar patch.")]
    public async ValueTask<JsonObject> ReplaceFromPanelAsync(Guid pluginId, object configuration, string serializedConfiguration, bool apply = false, string? confirmationToken = null, CancellationToken cancellationToken = default)
    {
        // SingleOrDefault throws if two known plugin types share the GUID; a plugin without a
        // custom configuration type yields null and is rejected.
        var type = _plugins.KnownPlugInTypes.SingleOrDefault(t => t.GUID == pluginId)?.GetCustomConfigurationType();
        if (type is null || !type.IsInstanceOfType(configuration)) throw new AdminOperationException("The editor model does not match the installed plugin.", AdminOperationErrorKind.InvalidInput);
        // The limit is checked against the serialized text, which is what gets stored, not against
        // the object.
        if (serializedConfiguration.Length > _settings.MaxPanelPluginConfigurationLength) throw new AdminOperationException($"The plugin settings have {serializedConfiguration.Length} characters, more than the limit of {_settings.MaxPanelPluginConfigurationLength}. Raise AdminPanel:Mcp:MaxPanelPluginConfigurationLength to save them.", AdminOperationErrorKind.InvalidInput);
        ConfigurationPatch.Validate(configuration);
        // The checked object is not stored; only its serialized form travels on as
        // panelConfiguration.
        return await ChangeAsync(pluginId, null, null, apply, confirmationToken, cancellationToken, panelConfiguration: serializedConfiguration);
    }


    /// <summary>
    /// Reads the "change" diff that ChangeAsync wrote into the audit result and replays its
    /// "before" side. If settings were recorded, they become a scalar patch; otherwise the recorded
    /// active flag is restored.
    /// </summary>
    internal ValueTask<JsonObject> RevertFromAuditAsync(AdminAuditEntry entry, bool apply, string? token, CancellationToken cancellationToken)
    {
        var diff = JsonNode.Parse(entry.ResultJson)?["change"] as JsonObject;
        // All of revertAvailable true, a before object, a parseable pluginId and an
        // afterStateFingerprint must be present, else the entry counts as not reversible.
        if (diff?["revertAvailable"]?.GetValue<bool>() != true || diff["before"] is not JsonObject before || !Guid.TryParse(diff["pluginId"]?.GetValue<string>(), out var pluginId) || diff["afterStateFingerprint"]?.GetValue<string>() is not { } expectedFingerprint) throw new AdminOperationException("The audit entry has no complete reversible plugin diff.", AdminOperationErrorKind.Conflict);
        var settings = before["settings"] as JsonObject;
        var patch = settings?.ToJsonString();
        return ChangeAsync(pluginId, patch is null ? before["active"]!.GetValue<bool>() : null, patch, apply, token, cancellationToken, "audit_revert", expectedFingerprint, entry.Id);
    }

    /// <summary>
    /// Hashes a JSON object of the flag and the raw configuration text. For example, (true, null)
    /// hashes {"active":true,"configuration":null} into 64 uppercase hex characters.
    /// </summary>
    private static string Fingerprint(bool active, string? configuration)
    {
        var raw = JsonSerializer.Serialize(new { active, configuration });
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(raw)));
    }

    private async ValueTask<JsonObject> ChangeAsync(Guid pluginId, bool? active, string? patch, bool apply, string? token, CancellationToken cancellationToken, string? operationOverride = null, string? expectedFingerprint = null, Guid? revertedAuditId = null, string? panelConfiguration = null)
    {
        // The actor is resolved first, because the panel-only check below depends on its Frontend.
        var actor = await AdminChangeExecution.RequireAsync(_executor, _settings, AdminRoles.Administrator, cancellationToken).ConfigureAwait(false);
        if (panelConfiguration is not null && actor.Frontend != "panel") throw new AdminOperationException("The graphical configuration editor requires an authenticated panel circuit.", AdminOperationErrorKind.Forbidden);
        // The confirmation gate is held only for applied changes, covering the fingerprint check
        // through the commit.
        using var gate = apply ? await _confirmations.Gate.LockAsync(cancellationToken).ConfigureAwait(false) : null;
        var pluginType = _plugins.KnownPlugInTypes.FirstOrDefault(t => t.GUID == pluginId) ?? throw new AdminOperationException("Plugin not found in the installed plugin catalog.", AdminOperationErrorKind.InvalidInput);
        // Only the configuration's id is taken here; a fresh context reloads the entity so edits
        // are tracked by that context.
        var configId = (await _configurations.GetOwnerAsync(default, cancellationToken).ConfigureAwait(false)).GetId();
        using var context = _persistence.CreateNewContext();
        // The edit starts before the entity is loaded, so the load happens inside it.
        if (apply && context is IConfigurationEditContext edit) await edit.BeginConfigurationEditAsync(cancellationToken).ConfigureAwait(false);
        var item = ((await context.GetByIdAsync<global::RENVOLOR.DataModel.Configuration.GameConfiguration>(configId, cancellationToken).ConfigureAwait(false)) ?? throw new AdminOperationException("The active configuration could not be loaded.", AdminOperationErrorKind.Conflict)).PlugInConfigurations.Where(p => p.TypeId == pluginId).ToArray();
        // Zero or several entries with this TypeId are both refused, since the commit writes to
        // item[0].
        if (item.Length != 1) throw new AdminOperationException("Expected one installed plugin configuration. Initialize the plugin in the panel first.", AdminOperationErrorKind.Conflict);
        var newJson = panelConfiguration; var before = new JsonObject { ["active"] = item[0].IsActive };
        var after = new JsonObject { ["active"] = active ?? item[0].IsActive };
        bool stringChange = false;
        if (patch is not null)
        {
            var type = pluginType.GetCustomConfigurationType() ?? throw new AdminOperationException("This plugin has no custom configuration.", AdminOperationErrorKind.InvalidInput);
            var changes = ConfigurationPatch.Parse(patch);
            // Every patch key must name a field from ConfigurationPatch.Fields(type, true) with a
            // scalar property type; one failing key rejects the whole patch.
            if (changes.Any(p => !ConfigurationPatch.Fields(type, true).Any(f => f.Name == p.Key && ConfigurationPatch.IsScalar(f.PropertyType)))) throw new AdminOperationException("Only non-secret scalar plugin settings are supported. Use the panel for nested or sensitive configuration.", AdminOperationErrorKind.InvalidInput);
            JsonObject current; object customConfiguration;
            // Stored JSON is kept as parsed text so unpatched keys survive untouched; with nothing
            // stored, the deserialized or default object is serialized instead.
            try { customConfiguration = item[0].GetConfiguration(type, _plugins.CustomConfigReferenceHandler) ?? Activator.CreateInstance(type)!; current = item[0].CustomConfiguration is null ? JsonSerializer.SerializeToNode(customConfiguration, type, ConfigurationPatch.Options) as JsonObject ?? new() : JsonNode.Parse(item[0].CustomConfiguration!) as JsonObject ?? throw new JsonException(); }
            catch (Exception ex) when (ex is JsonException or FormatException or KeyNotFoundException) { throw new AdminOperationException("The existing custom configuration is invalid. Repair it in the panel first.", AdminOperationErrorKind.Conflict); }
            var converted = await ConfigurationPatch.ConvertAsync(type, changes, context, cancellationToken, true).ConfigureAwait(false);
            var oldRedacted = new JsonObject(); var newRedacted = new JsonObject();
            foreach (var (property, value) in converted)
            {
                // String values are never copied into the diff, and any string change makes the
                // diff non-revertible. Other old values come from the stored JSON, or from the
                // object when the key is absent.
                if (property.PropertyType == typeof(string)) { stringChange = true; oldRedacted[property.Name] = new JsonObject { ["hidden"] = true }; newRedacted[property.Name] = new JsonObject { ["changed"] = true }; }
                else { oldRedacted[property.Name] = current.ContainsKey(property.Name) ? current[property.Name]?.DeepClone() : JsonSerializer.SerializeToNode(property.GetValue(customConfiguration), property.PropertyType, ConfigurationPatch.Options); newRedacted[property.Name] = JsonSerializer.SerializeToNode(value, property.PropertyType, ConfigurationPatch.Options); }
                current[property.Name] = JsonSerializer.SerializeToNode(value, property.PropertyType, ConfigurationPatch.Options);
            }
            // The merged JSON is round-tripped through GetConfiguration and validated, so a patch
            // that breaks deserialization is refused before anything is saved.
            try { var candidate = new global::RENVOLOR.PlugIns.PlugInConfiguration { CustomConfiguration = current.ToJsonString() }; ConfigurationPatch.Validate(candidate.GetConfiguration(type, _plugins.CustomConfigReferenceHandler) ?? throw new JsonException()); }
            catch (Exception ex) when (ex is JsonException or FormatException or KeyNotFoundException) { throw new AdminOperationException("The proposed custom configuration does not match the plugin's configuration type.", AdminOperationErrorKind.InvalidInput); }
            before["settings"] = oldRedacted; after["settings"] = newRedacted; newJson = current.ToJsonString();
        }
        // Fingerprints the stored state before any change, so an expectedFingerprint from a revert
        // can be compared with it.
        var previousFingerprint = Fingerprint(item[0].IsActive, item[0].CustomConfiguration);
        if (expectedFingerprint is not null && expectedFingerprint != previousFingerprint) throw new AdminOperationException("The plugin changed after the audited operation. Revert refused.", AdminOperationErrorKind.Conflict);
        // afterStateFingerprint predicts the post-commit state. For example, deactivating a plugin
        // with stored text S hashes (false, S), which a later revert must find unchanged.
        var diff = new JsonObject { ["kind"] = panelConfiguration is null ? "plugin" : "pluginPanel", ["revertAvailable"] = panelConfiguration is null && !stringChange, ["pluginId"] = pluginId.ToString(), ["before"] = before, ["after"] = after, ["stateFingerprint"] = previousFingerprint, ["afterStateFingerprint"] = Fingerprint(active ?? item[0].IsActive, patch is null && panelConfiguration is null ? item[0].CustomConfiguration : newJson) };
        // The audited parameters carry a hash of the patch rather than the patch text.
        return await AdminChangeExecution.RunAsync(_executor, _confirmations, actor, AdminRoles.Administrator, operationOverride ?? (patch is null && panelConfiguration is null ? "plugins_set_active" : "plugins_update_configuration"), new { pluginId, active, patchFingerprint = patch is null ? null : Fingerprint(false, patch), revertedAuditId }, diff, apply, token, async () =>
        {
            // A set active flag excludes a settings write, matching how every caller passes either
            // a flag or new JSON.
            if (active is { } value) item[0].IsActive = value; else item[0].CustomConfiguration = newJson;
            await AdminChangeExecution.SaveAsync(context, cancellationToken).ConfigureAwait(false);
            // Invalidation and plugin reconfiguration run only after the save returns, so a failed
            // save leaves them untouched.
            await _configurations.InvalidateAsync().ConfigureAwait(false);
            _plugins.ConfigurePlugIn(pluginId, item[0]);
        }, cancellationToken).ConfigureAwait(false);
    }
}
