#pragma warning disable IDE0005

using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

[GeneratedCode("RENVOLOR.PlugIns.Generators.PlugInProxyGenerator", "1.0")]
internal sealed class PlayerSpawnGateSelectionPlugInProxy : PlugInContainerBase<IPlayerSpawnGateSelectionPlugIn>, IPlayerSpawnGateSelectionPlugIn
{
    public PlayerSpawnGateSelectionPlugInProxy(PlugInManager manager) : base(manager) { }

    public async ValueTask SelectSpawnGateAsync(Player player, SpawnGateSelectionArgs args)
    {
        using (await this.Lock.ReaderLockAsync())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                await plugin.SelectSpawnGateAsync(player, args);
            }
        }
    }

    [ModuleInitializer]
    internal static void Register()
    {
        PlugInProxyRegistry.Register<IPlayerSpawnGateSelectionPlugIn>(manager => new PlayerSpawnGateSelectionPlugInProxy(manager));
    }
}
