#pragma warning disable IDE0005

using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

[GeneratedCode("RENVOLOR.PlugIns.Generators.PlugInProxyGenerator", "1.0")]
internal sealed class PingCheckPlugInProxy : PlugInContainerBase<IPingCheckPlugIn>, IPingCheckPlugIn
{
    public PingCheckPlugInProxy(PlugInManager manager) : base(manager) { }

    public async ValueTask PingCheatCheckAsync(Player player, uint tickCount, ushort attackSpeed)
    {
        using (await this.Lock.ReaderLockAsync())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                await plugin.PingCheatCheckAsync(player, tickCount, attackSpeed);
            }
        }
    }

    [ModuleInitializer]
    internal static void Register()
    {
        PlugInProxyRegistry.Register<IPingCheckPlugIn>(manager => new PingCheckPlugInProxy(manager));
    }
}
