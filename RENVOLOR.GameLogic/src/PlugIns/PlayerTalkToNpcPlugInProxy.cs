#pragma warning disable IDE0005

using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

[GeneratedCode("RENVOLOR.PlugIns.Generators.PlugInProxyGenerator", "1.0")]
internal sealed class PlayerTalkToNpcPlugInProxy : PlugInContainerBase<IPlayerTalkToNpcPlugIn>, IPlayerTalkToNpcPlugIn
{
    public PlayerTalkToNpcPlugInProxy(PlugInManager manager) : base(manager) { }

    public async ValueTask PlayerTalksToNpcAsync(Player player, NPC.NonPlayerCharacter npc, NpcTalkEventArgs eventArgs)
    {
        using (await this.Lock.ReaderLockAsync())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                if (!eventArgs.Cancel)
                {
                    await plugin.PlayerTalksToNpcAsync(player, npc, eventArgs);
                }
            }
        }
    }

    [ModuleInitializer]
    internal static void Register()
    {
        PlugInProxyRegistry.Register<IPlayerTalkToNpcPlugIn>(manager => new PlayerTalkToNpcPlugInProxy(manager));
    }
}
