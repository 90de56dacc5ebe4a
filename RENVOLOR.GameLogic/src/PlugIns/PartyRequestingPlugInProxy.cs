#pragma warning disable IDE0005

using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

[GeneratedCode("RENVOLOR.PlugIns.Generators.PlugInProxyGenerator", "1.0")]
internal sealed class PartyRequestingPlugInProxy : PlugInContainerBase<IPartyRequestingPlugIn>, IPartyRequestingPlugIn
{
    public PartyRequestingPlugInProxy(PlugInManager manager) : base(manager) { }

    public async ValueTask PartyRequestingAsync(Player requester, Player target, System.ComponentModel.CancelEventArgs eventArgs)
    {
        using (await this.Lock.ReaderLockAsync())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                if (!eventArgs.Cancel)
                {
                    await plugin.PartyRequestingAsync(requester, target, eventArgs);
                }
            }
        }
    }

    [ModuleInitializer]
    internal static void Register()
    {
        PlugInProxyRegistry.Register<IPartyRequestingPlugIn>(manager => new PartyRequestingPlugInProxy(manager));
    }
}
