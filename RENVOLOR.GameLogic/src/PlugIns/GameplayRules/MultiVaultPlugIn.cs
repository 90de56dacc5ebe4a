using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns.GameplayRules;

/// <summary>
/// The feature plug-in of the multiple vaults: its configuration says how many vaults an account has,
/// how many a VIP gets more and what an extra vault costs.
/// </summary>
[PlugIn]
[Display(Name = "Multi-vault", Description = "Several vaults per account: default count, maximum, VIP extra vaults and the price of an extra vault.")]
[Guid("3E7B9C14-52D8-4F6A-A1C3-8D0E2B5F7A61")]
public sealed class MultiVaultPlugIn : IFeaturePlugIn, ISupportCustomConfiguration<MultiVaultConfiguration>, ISupportDefaultCustomConfiguration
{
    /// <summary>
    /// Gets or sets the configuration.
    /// </summary>
    public MultiVaultConfiguration? Configuration { get; set; }

    /// <inheritdoc />
    public object CreateDefaultConfig() => new MultiVaultConfiguration();
}
