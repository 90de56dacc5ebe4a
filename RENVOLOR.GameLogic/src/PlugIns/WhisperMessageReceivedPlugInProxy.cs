#pragma warning disable IDE0005

using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using RENVOLOR.PlugIns;

namespace RENVOLOR.GameLogic.PlugIns;

[GeneratedCode("RENVOLOR.PlugIns.Generators.PlugInProxyGenerator", "1.0")]
internal sealed class WhisperMessageReceivedPlugInProxy : PlugInContainerBase<IWhisperMessageReceivedPlugIn>, IWhisperMessageReceivedPlugIn
{
    public WhisperMessageReceivedPlugInProxy(PlugInManager manager) : base(manager) { }

    public void WhisperMessageReceived(Player sender, Player receiver, string message, System.ComponentModel.CancelEventArgs cancelEventArgs)
    {
        using (this.Lock.ReaderLock())
        {
            foreach (var plugin in this.ActivePlugIns)
            {
                if (!cancelEventArgs.Cancel)
                {
                    plugin.WhisperMessageReceived(sender, receiver, message, cancelEventArgs);
                }
            }
        }
    }

    [ModuleInitializer]
    internal static void Register()
    {
        PlugInProxyRegistry.Register<IWhisperMessageReceivedPlugIn>(manager => new WhisperMessageReceivedPlugInProxy(manager));
    }
}
