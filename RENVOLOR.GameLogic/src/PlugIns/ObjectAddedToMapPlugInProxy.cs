#pragma warning disable IDE0005

using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

[GeneratedCode("RENVOLOR.PlugIns.Generators.PlugInProxyGenerator", "1.0")]
internal sealed class ObjectAddedToMapPlugInProxy : PlugInContainerBase<IObjectAddedToMapPlugIn>, IObjectAddedToMapPlugIn
{
    public ObjectAddedToMapPlugInProxy(PlugInManager manager) : base(manager) { }

    public async ValueTask ObjectAddedToMapAsync(GameMap map, ILocateable addedObject)
    {
        using (await this.Lock.ReaderLockAsync())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                await plugin.ObjectAddedToMapAsync(map, addedObject);
            }
        }
    }

    [ModuleInitializer]
    internal static void Register()
    {
        PlugInProxyRegistry.Register<IObjectAddedToMapPlugIn>(manager => new ObjectAddedToMapPlugInProxy(manager));
    }
}
