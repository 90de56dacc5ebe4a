#pragma warning disable IDE0005

using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

[GeneratedCode("RENVOLOR.PlugIns.Generators.PlugInProxyGenerator", "1.0")]
internal sealed class PlayerTeleportRestrictionPlugInProxy : PlugInContainerBase<IPlayerTeleportRestrictionPlugIn>, IPlayerTeleportRestrictionPlugIn
{
    public PlayerTeleportRestrictionPlugInProxy(PlugInManager manager) : base(manager) { }

    public void CheckTeleport(Player player, Pathfinding.Point target, System.ComponentModel.CancelEventArgs eventArgs)
    {
        using (this.Lock.ReaderLock())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                if (!eventArgs.Cancel)
                {
                    plugin.CheckTeleport(player, target, eventArgs);
                }
            }
        }
    }

    [ModuleInitializer]
    internal static void Register()
    {
        PlugInProxyRegistry.Register<IPlayerTeleportRestrictionPlugIn>(manager => new PlayerTeleportRestrictionPlugInProxy(manager));
    }
}
