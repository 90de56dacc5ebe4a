#pragma warning disable IDE0005

using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

[GeneratedCode("RENVOLOR.PlugIns.Generators.PlugInProxyGenerator", "1.0")]
internal sealed class NpcTalkStartedPlugInProxy : PlugInContainerBase<INpcTalkStartedPlugIn>, INpcTalkStartedPlugIn
{
    public NpcTalkStartedPlugInProxy(PlugInManager manager) : base(manager) { }

    public async ValueTask NpcTalkStartedAsync(Player player, NPC.NonPlayerCharacter npc)
    {
        using (await this.Lock.ReaderLockAsync())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                await plugin.NpcTalkStartedAsync(player, npc);
            }
        }
    }

    [ModuleInitializer]
    internal static void Register()
    {
        PlugInProxyRegistry.Register<INpcTalkStartedPlugIn>(manager => new NpcTalkStartedPlugInProxy(manager));
    }
}
