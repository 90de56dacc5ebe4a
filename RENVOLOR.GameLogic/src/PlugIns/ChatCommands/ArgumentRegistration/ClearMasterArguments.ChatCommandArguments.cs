/*
 * Registers ClearMasterArguments from the JewelBank namespace with an empty property list when the
 * module initializes.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class ClearMasterArgumentsRegistration {
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // The empty [] passes no property descriptions for this type.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.JewelBank.ClearMasterArguments), []);
    }
}
