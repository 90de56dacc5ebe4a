/*
 * Finds the single IPlugInRegistry type in the game logic assembly and registers each of its
 * plug-ins into a new PlugInManager. The test fails, naming them, if any concrete class marked
 * [PlugIn] is left unknown to the manager.
 */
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
        // Single throws unless exactly one type in the assembly is assignable to the interface;
        // nonPublic: true allows a non-public constructor.
        var registry = (IPlugInRegistry)Activator.CreateInstance(types.Single(typeof(IPlugInRegistry).IsAssignableFrom), nonPublic: true)!;
        var manager = new PlugInManager(null, NullLoggerFactory.Instance, null);
        foreach (var registration in registry.PlugIns)
        {
            registration.Register(manager);
        }

        // With inherit: false, only classes that carry the attribute themselves count.
        var plugIns = types.Where(t => t is { IsClass: true, IsAbstract: false } && t.IsDefined(typeof(PlugInAttribute), false));

        var unregistered = plugIns.Except(manager.KnownPlugInTypes).Select(t => t.FullName).ToList();
        Assert.True(unregistered.Count == 0, "Not registered in 003's GeneratedPlugInRegistry.cs (add the registration, or take away its "
            + "LEFT_OUT_OF_THE_BUILD guard: RENVOLOR.PlugIns/tools/guard_registry.py): " + string.Join(", ", unregistered));
    }
}
