namespace RENVOLOR.Tests.PlugIns;

using Microsoft.Extensions.Logging.Abstractions;
using RENVOLOR.GameLogic;
using RENVOLOR.PlugIns;

public class GameLogicPlugInRegistryTests
{
    [Fact]
    public void EveryPlugInOfTheGameLogicIsFoundThroughItsRegistry()
    {
        var types = typeof(GameContext).Assembly.GetTypes();
        var registry = (IPlugInRegistry)Activator.CreateInstance(types.Single(typeof(IPlugInRegistry).IsAssignableFrom), nonPublic: true)!;
        var manager = new PlugInManager(null, NullLoggerFactory.Instance, null);
        foreach (var registration in registry.PlugIns)
        {
            registration.Register(manager);
        }

        var plugIns = types.Where(t => t is { IsClass: true, IsAbstract: false } && t.IsDefined(typeof(PlugInAttribute), false));

        Assert.Empty(plugIns.Except(manager.KnownPlugInTypes).Select(t => t.FullName));
    }
}
