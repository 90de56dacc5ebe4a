#pragma warning disable IDE0005

using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

[GeneratedCode("RENVOLOR.PlugIns.Generators.PlugInProxyGenerator", "1.0")]
internal sealed class NpcItemPurchasePlugInProxy : PlugInContainerBase<INpcItemPurchasePlugIn>, INpcItemPurchasePlugIn
{
    public NpcItemPurchasePlugInProxy(PlugInManager manager) : base(manager) { }

    public async ValueTask BeforePurchaseAsync(Player player, NPC.NonPlayerCharacter merchant, NpcItemPurchaseArgs eventArgs)
    {
        using (await this.Lock.ReaderLockAsync())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                await plugin.BeforePurchaseAsync(player, merchant, eventArgs);
            }
        }
    }

    public async ValueTask AfterPurchaseAsync(Player player, NPC.NonPlayerCharacter merchant, NpcItemPurchaseArgs eventArgs, DataModel.Entities.Item boughtItem)
    {
        using (await this.Lock.ReaderLockAsync())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                await plugin.AfterPurchaseAsync(player, merchant, eventArgs, boughtItem);
            }
        }
    }

    [ModuleInitializer]
    internal static void Register()
    {
        PlugInProxyRegistry.Register<INpcItemPurchasePlugIn>(manager => new NpcItemPurchasePlugInProxy(manager));
    }
}
