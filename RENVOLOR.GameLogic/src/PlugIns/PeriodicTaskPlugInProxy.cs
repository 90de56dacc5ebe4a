#pragma warning disable IDE0005

using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

[GeneratedCode("RENVOLOR.PlugIns.Generators.PlugInProxyGenerator", "1.0")]
internal sealed class PeriodicTaskPlugInProxy : PlugInContainerBase<IPeriodicTaskPlugIn>, IPeriodicTaskPlugIn
{
    public PeriodicTaskPlugInProxy(PlugInManager manager) : base(manager) { }

    public async ValueTask ExecuteTaskAsync(GameContext gameContext)
    {
        using (await this.Lock.ReaderLockAsync())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                await plugin.ExecuteTaskAsync(gameContext);
            }
        }
    }

    public void ForceStart()
    {
        using (this.Lock.ReaderLock())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                plugin.ForceStart();
            }
        }
    }

    [ModuleInitializer]
    internal static void Register()
    {
        PlugInProxyRegistry.Register<IPeriodicTaskPlugIn>(manager => new PeriodicTaskPlugInProxy(manager));
    }
}
