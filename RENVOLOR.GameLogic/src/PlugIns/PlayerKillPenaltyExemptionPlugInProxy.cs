#pragma warning disable IDE0005

using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

[GeneratedCode("RENVOLOR.PlugIns.Generators.PlugInProxyGenerator", "1.0")]
internal sealed class PlayerKillPenaltyExemptionPlugInProxy : PlugInContainerBase<IPlayerKillPenaltyExemptionPlugIn>, IPlayerKillPenaltyExemptionPlugIn
{
    public PlayerKillPenaltyExemptionPlugInProxy(PlugInManager manager) : base(manager) { }

    public void CheckExemption(Player attacker, Player defender, PlayerKillPenaltyExemptionArgs eventArgs)
    {
        using (this.Lock.ReaderLock())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                plugin.CheckExemption(attacker, defender, eventArgs);
            }
        }
    }

    [ModuleInitializer]
    internal static void Register()
    {
        PlugInProxyRegistry.Register<IPlayerKillPenaltyExemptionPlugIn>(manager => new PlayerKillPenaltyExemptionPlugInProxy(manager));
    }
}
