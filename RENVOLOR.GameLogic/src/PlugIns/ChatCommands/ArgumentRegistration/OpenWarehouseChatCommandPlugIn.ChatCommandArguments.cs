/*
 * Registers the nested OpenWarehouseChatCommandPlugIn.Arguments type with an empty property list
 * at module load.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class OpenWarehouseChatCommandPlugInArgumentsRegistration {
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // The empty collection expression [] passes zero property descriptions for this nested
        // type.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.OpenWarehouseChatCommandPlugIn.Arguments), []);
    }
}
