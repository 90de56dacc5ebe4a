#pragma warning disable IDE0005

using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

[GeneratedCode("RENVOLOR.PlugIns.Generators.PlugInProxyGenerator", "1.0")]
internal sealed class WalkRequestValidationPlugInProxy : PlugInContainerBase<IWalkRequestValidationPlugIn>, IWalkRequestValidationPlugIn
{
    public WalkRequestValidationPlugInProxy(PlugInManager manager) : base(manager) { }

    public async ValueTask ValidateWalkRequestAsync(Player player, Memory<WalkingStep> steps, WalkRequestValidationArgs eventArgs)
    {
        using (await this.Lock.ReaderLockAsync())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                await plugin.ValidateWalkRequestAsync(player, steps, eventArgs);
            }
        }
    }

    [ModuleInitializer]
    internal static void Register()
    {
        PlugInProxyRegistry.Register<IWalkRequestValidationPlugIn>(manager => new WalkRequestValidationPlugInProxy(manager));
    }
}
