#pragma warning disable IDE0005

using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

[GeneratedCode("RENVOLOR.PlugIns.Generators.PlugInProxyGenerator", "1.0")]
internal sealed class SpeedHackCheatCheckPlugInProxy : PlugInContainerBase<ISpeedHackCheatCheckPlugIn>, ISpeedHackCheatCheckPlugIn
{
    public SpeedHackCheatCheckPlugInProxy(PlugInManager manager) : base(manager) { }

    public async ValueTask WalkCheatCheckAsync(Player player, Memory<WalkingStep> steps, SpeedHackCheckEventArgs eventArgs)
    {
        using (await this.Lock.ReaderLockAsync())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                await plugin.WalkCheatCheckAsync(player, steps, eventArgs);
            }
        }
    }

    public async ValueTask AttackCheatCheckAsync(Player player, SpeedHackCheckEventArgs eventArgs)
    {
        using (await this.Lock.ReaderLockAsync())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                await plugin.AttackCheatCheckAsync(player, eventArgs);
            }
        }
    }

    public async ValueTask ResetMovementStateAsync(Player player)
    {
        using (await this.Lock.ReaderLockAsync())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                await plugin.ResetMovementStateAsync(player);
            }
        }
    }

    [ModuleInitializer]
    internal static void Register()
    {
        PlugInProxyRegistry.Register<ISpeedHackCheatCheckPlugIn>(manager => new SpeedHackCheatCheckPlugInProxy(manager));
    }
}
