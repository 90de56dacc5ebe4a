#pragma warning disable IDE0005

using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

[GeneratedCode("RENVOLOR.PlugIns.Generators.PlugInProxyGenerator", "1.0")]
internal sealed class MovementStateResetPlugInProxy : PlugInContainerBase<IMovementStateResetPlugIn>, IMovementStateResetPlugIn
{
    public MovementStateResetPlugInProxy(PlugInManager manager) : base(manager) { }

    public async ValueTask ResetMovementStateAsync(Player player)
    {
        using (await this.Lock.ReaderLockAsync())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                await plugin.ResetMovementStateAsync(player);
            }
        }
    }

    [ModuleInitializer]
    internal static void Register()
    {
        PlugInProxyRegistry.Register<IMovementStateResetPlugIn>(manager => new MovementStateResetPlugInProxy(manager));
    }
}
