/*
 * Registers ArgumentsBase with ChatCommandArguments when the module initializes, passing no
 * property descriptions.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class ArgumentsBaseRegistration {
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // The empty collection expression [] passes zero properties for this type.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentsBase), []);
    }
}
