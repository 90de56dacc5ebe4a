#pragma warning disable IDE0005

using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

[GeneratedCode("RENVOLOR.PlugIns.Generators.PlugInProxyGenerator", "1.0")]
internal sealed class ObjectRemovedFromMapPlugInProxy : PlugInContainerBase<IObjectRemovedFromMapPlugIn>, IObjectRemovedFromMapPlugIn
{
    public ObjectRemovedFromMapPlugInProxy(PlugInManager manager) : base(manager) { }

    public async ValueTask ObjectRemovedFromMapAsync(GameMap map, ILocateable removedObject)
    {
        using (await this.Lock.ReaderLockAsync())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                await plugin.ObjectRemovedFromMapAsync(map, removedObject);
            }
        }
    }

    [ModuleInitializer]
    internal static void Register()
    {
        PlugInProxyRegistry.Register<IObjectRemovedFromMapPlugIn>(manager => new ObjectRemovedFromMapPlugInProxy(manager));
    }
}
