#pragma warning disable IDE0005

using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

[GeneratedCode("RENVOLOR.PlugIns.Generators.PlugInProxyGenerator", "1.0")]
internal sealed class PlayerStateChangedPlugInProxy : PlugInContainerBase<IPlayerStateChangedPlugIn>, IPlayerStateChangedPlugIn
{
    public PlayerStateChangedPlugInProxy(PlugInManager manager) : base(manager) { }

    public async ValueTask PlayerStateChangedAsync(Player player, State previousState, State currentState)
    {
        using (await this.Lock.ReaderLockAsync())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                await plugin.PlayerStateChangedAsync(player, previousState, currentState);
            }
        }
    }

    [ModuleInitializer]
    internal static void Register()
    {
        PlugInProxyRegistry.Register<IPlayerStateChangedPlugIn>(manager => new PlayerStateChangedPlugInProxy(manager));
    }
}
