#pragma warning disable IDE0005

using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

[GeneratedCode("RENVOLOR.PlugIns.Generators.PlugInProxyGenerator", "1.0")]
internal sealed class PlayerGainedExperiencePlugInProxy : PlugInContainerBase<IPlayerGainedExperiencePlugIn>, IPlayerGainedExperiencePlugIn
{
    public PlayerGainedExperiencePlugInProxy(PlugInManager manager) : base(manager) { }

    public async ValueTask PlayerGainedExperienceAsync(Player player, int experience, IAttackable killedObject, bool isMasterExperience)
    {
        using (await this.Lock.ReaderLockAsync())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                await plugin.PlayerGainedExperienceAsync(player, experience, killedObject, isMasterExperience);
            }
        }
    }

    [ModuleInitializer]
    internal static void Register()
    {
        PlugInProxyRegistry.Register<IPlayerGainedExperiencePlugIn>(manager => new PlayerGainedExperiencePlugInProxy(manager));
    }
}
