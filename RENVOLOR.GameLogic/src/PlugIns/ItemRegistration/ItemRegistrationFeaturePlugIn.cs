/*
 * Feature plug-in with a fixed GUID that carries an ItemRegistrationConfiguration and creates its
 * default with the built-in rule.
 */
using RENVOLOR.PlugIns;
using System.Runtime.InteropServices;

namespace RENVOLOR.GameLogic.PlugIns.ItemRegistration;

[PlugIn]
[Guid("E3D4C5B6-A789-4012-B345-C67890D1E2F3")]
public class ItemRegistrationFeaturePlugIn : IFeaturePlugIn, ISupportCustomConfiguration<ItemRegistrationConfiguration>, ISupportDefaultCustomConfiguration
{
    public ItemRegistrationConfiguration Configuration { get; set; }

    public object CreateDefaultConfig() => new ItemRegistrationConfiguration();
}
