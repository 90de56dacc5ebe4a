/*
 * Declares the bank top-up feature as a plug-in that holds a BankTopUpConfiguration and is
 * disabled by default through IDisabledByDefault; it has no behaviour beyond holding and creating
 * that configuration.
 */
using RENVOLOR.GameLogic.Properties;
using RENVOLOR.PlugIns;
using System.ComponentModel.DataAnnotations;
using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns
{
    /// <summary>Switches the bank top-up feature on and off and carries its
    /// configuration.</summary>
    [Guid("C4F1A7D2-3B8E-4E59-9A16-7D2E5B3C8F41")]
    [PlugIn]
    [Display(Name = nameof(PlugInResources.BankTopUpPlugIn_Name),
             Description = nameof(PlugInResources.BankTopUpPlugIn_Description),
             ResourceType = typeof(PlugInResources))]
    public class BankTopUpPlugIn : IFeaturePlugIn, ISupportCustomConfiguration<BankTopUpConfiguration>, ISupportDefaultCustomConfiguration, IDisabledByDefault
    {
        public BankTopUpConfiguration Configuration { get; set; } = null!;

        /// <summary>
        /// Returns a new BankTopUpConfiguration on every call, so callers never share one default
        /// instance.
        /// </summary>
        public object CreateDefaultConfig() => new BankTopUpConfiguration();
    }
}
