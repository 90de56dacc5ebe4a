/*
 * Registers GiftCodeChatCommandArgs at module load with one string property, Code, using the alias
 * code and the flag false.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class GiftCodeChatCommandArgsRegistration {
    /// <summary>
    /// Run once by the runtime as a module initializer, with no explicit caller.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // Code has no valid-value list, range or value reference. The setter stores whatever
        // string it gets, including null.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.GiftCodeChatCommandArgs), [ new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArgumentProperty("Code", typeof(string), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("code", false), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.GiftCodeChatCommandArgs)ap).Code = (string)value;
}) ]);
    }
}
