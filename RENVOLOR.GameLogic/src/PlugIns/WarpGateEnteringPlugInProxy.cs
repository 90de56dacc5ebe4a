#pragma warning disable IDE0005

using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

[GeneratedCode("RENVOLOR.PlugIns.Generators.PlugInProxyGenerator", "1.0")]
internal sealed class WarpGateEnteringPlugInProxy : PlugInContainerBase<IWarpGateEnteringPlugIn>, IWarpGateEnteringPlugIn
{
    public WarpGateEnteringPlugInProxy(PlugInManager manager) : base(manager) { }

    public async ValueTask WarpGateEnteringAsync(Player player, DataModel.Configuration.ExitGate targetGate, System.ComponentModel.CancelEventArgs eventArgs)
    {
        using (await this.Lock.ReaderLockAsync())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                if (!eventArgs.Cancel)
                {
                    await plugin.WarpGateEnteringAsync(player, targetGate, eventArgs);
                }
            }
        }
    }

    [ModuleInitializer]
    internal static void Register()
    {
        PlugInProxyRegistry.Register<IWarpGateEnteringPlugIn>(manager => new WarpGateEnteringPlugInProxy(manager));
    }
}
