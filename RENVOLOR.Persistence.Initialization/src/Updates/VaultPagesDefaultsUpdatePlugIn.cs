/*
 * Switches on the multi-vault plug-in's stored settings in the Season 6 configuration, but only
 * while they still hold an older set of values. ApplyAsync finds the plug-in's configuration entry
 * by type GUID and reads its settings. It compares three fields with those older values, then
 * copies the same three fields from a newly constructed MultiVaultConfiguration and writes them
 * back. A missing entry, settings that cannot be read as this type, or null settings all end the
 * update without a change.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using RENVOLOR.DataModel.Configuration;
using RENVOLOR.GameLogic.PlugIns.GameplayRules;
using RENVOLOR.PlugIns;

namespace RENVOLOR.Persistence.Initialization.Updates;

/// <summary>
/// Sets the Season 6 server suite's vault pages, without overriding future external servers.
/// </summary>
[PlugIn]
[Guid("6E2B8A41-0C7D-4F93-B5A6-1D84C3E9F270")]
[Display(
    Name = PlugInName,
    Description = PlugInDescription)]
public class VaultPagesDefaultsUpdatePlugIn : UpdatePlugInBase
{
    internal const string PlugInName = "Vault pages on: two free pages";
    internal const string PlugInDescription = "Switches the vault pages on with two free pages per account, one more for VIP and more for 200 WCoin (C) each, unless the host changed them.";

    /// <inheritdoc/>
    public override string Name => PlugInName;

    /// <inheritdoc/>
    public override string Description => PlugInDescription;

    /// <inheritdoc/>
    public override string DataInitializationKey => VersionSeasonSix.DataInitialization.Id;

    /// <inheritdoc/>
    public override bool IsMandatory => true;

    /// <inheritdoc/>
    public override DateTime CreatedAt => new(2026, 11, 20, 0, 0, 0, DateTimeKind.Utc);

    /// <inheritdoc/>
    protected override ValueTask ApplyAsync(IContext context, GameConfiguration gameConfiguration)
    {
        // Entries are matched by the plug-in type's GUID; if no entry is stored for the plug-in,
        // there is nothing to update.
        var plugInConfiguration = gameConfiguration.PlugInConfigurations
            .FirstOrDefault(c => c.TypeId == typeof(MultiVaultPlugIn).GUID);
        if (plugInConfiguration is null)
        {
            return ValueTask.CompletedTask;
        }

        MultiVaultConfiguration? configuration;
        try
        {
            configuration = plugInConfiguration.GetConfiguration<MultiVaultConfiguration>();
        }
        catch (Exception ex) when (ex is JsonException or NotSupportedException or InvalidOperationException)
        {
            // The stored plugIn settings are not of this type; they are left alone.
            return ValueTask.CompletedTask;
        }

        // A null result leaves the entry unchanged; no settings are created here.
        if (configuration is null)
        {
            return ValueTask.CompletedTask;
        }

        // Changes made on this server are kept.
        if (!configuration.Enabled &&
            configuration.DefaultVaultCount == 1 &&
            configuration.PurchaseExtraVaultCost == 100)
        {
            // The plug-in's defaults live in one place.
            var defaults = new MultiVaultConfiguration();
            // Only these three fields are reset, and any other setting read from the entry keeps
            // its stored value.
            configuration.Enabled = defaults.Enabled;
            configuration.DefaultVaultCount = defaults.DefaultVaultCount;
            configuration.PurchaseExtraVaultCost = defaults.PurchaseExtraVaultCost;

            plugInConfiguration.SetConfiguration(configuration);
        }

        return ValueTask.CompletedTask;
    }
}
