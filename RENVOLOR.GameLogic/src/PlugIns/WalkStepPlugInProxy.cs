#pragma warning disable IDE0005

using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

[GeneratedCode("RENVOLOR.PlugIns.Generators.PlugInProxyGenerator", "1.0")]
internal sealed class WalkStepPlugInProxy : PlugInContainerBase<IWalkStepPlugIn>, IWalkStepPlugIn
{
    public WalkStepPlugInProxy(PlugInManager manager) : base(manager) { }

    public void WalkStepPerformed(Player player, WalkingStep step, TimeSpan stepDelay)
    {
        using (this.Lock.ReaderLock())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                plugin.WalkStepPerformed(player, step, stepDelay);
            }
        }
    }

    [ModuleInitializer]
    internal static void Register()
    {
        PlugInProxyRegistry.Register<IWalkStepPlugIn>(manager => new WalkStepPlugInProxy(manager));
    }
}
