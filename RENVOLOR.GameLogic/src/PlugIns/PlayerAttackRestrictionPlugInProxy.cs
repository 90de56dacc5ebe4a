#pragma warning disable IDE0005

using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

[GeneratedCode("RENVOLOR.PlugIns.Generators.PlugInProxyGenerator", "1.0")]
internal sealed class PlayerAttackRestrictionPlugInProxy : PlugInContainerBase<IPlayerAttackRestrictionPlugIn>, IPlayerAttackRestrictionPlugIn
{
    public PlayerAttackRestrictionPlugInProxy(PlugInManager manager) : base(manager) { }

    public void CheckAttack(Player attacker, Player defender, System.ComponentModel.CancelEventArgs eventArgs)
    {
        using (this.Lock.ReaderLock())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                if (!eventArgs.Cancel)
                {
                    plugin.CheckAttack(attacker, defender, eventArgs);
                }
            }
        }
    }

    [ModuleInitializer]
    internal static void Register()
    {
        PlugInProxyRegistry.Register<IPlayerAttackRestrictionPlugIn>(manager => new PlayerAttackRestrictionPlugInProxy(manager));
    }
}
