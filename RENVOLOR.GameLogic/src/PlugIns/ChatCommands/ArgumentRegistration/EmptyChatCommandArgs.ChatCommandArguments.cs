/*
 * Registers EmptyChatCommandArgs with ChatCommandArguments at module load, passing no property
 * descriptions.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class EmptyChatCommandArgsRegistration {
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // The empty collection expression [] gives this type zero registered properties.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.EmptyChatCommandArgs), []);
    }
}
