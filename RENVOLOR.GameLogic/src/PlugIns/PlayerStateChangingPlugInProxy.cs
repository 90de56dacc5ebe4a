#pragma warning disable IDE0005

using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

[GeneratedCode("RENVOLOR.PlugIns.Generators.PlugInProxyGenerator", "1.0")]
internal sealed class PlayerStateChangingPlugInProxy : PlugInContainerBase<IPlayerStateChangingPlugIn>, IPlayerStateChangingPlugIn
{
    public PlayerStateChangingPlugInProxy(PlugInManager manager) : base(manager) { }

    public async ValueTask PlayerStateChangingAsync(Player player, StateMachine.StateChangeEventArgs eventArgs)
    {
        using (await this.Lock.ReaderLockAsync())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                if (!eventArgs.Cancel)
                {
                    await plugin.PlayerStateChangingAsync(player, eventArgs);
                }
            }
        }
    }

    [ModuleInitializer]
    internal static void Register()
    {
        PlugInProxyRegistry.Register<IPlayerStateChangingPlugIn>(manager => new PlayerStateChangingPlugInProxy(manager));
    }
}
