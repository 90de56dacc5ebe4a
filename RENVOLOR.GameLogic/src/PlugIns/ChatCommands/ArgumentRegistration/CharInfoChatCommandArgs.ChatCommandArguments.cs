/*
 * Registers CharInfoChatCommandArgs at module load with one string property, CharacterName. It
 * uses the alias char and the CharacterName value reference.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class CharInfoChatCommandArgsRegistration {
    /// <summary>
    /// Called once by the runtime as a module initializer, before other code in the assembly
    /// executes.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // The setter casts the target to CharInfoChatCommandArgs and throws InvalidCastException
        // if given an instance of another type. A null string value is simply stored.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.CharInfoChatCommandArgs), [ new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArgumentProperty("CharacterName", typeof(string), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("char"), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@CharacterName), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.CharInfoChatCommandArgs)ap).CharacterName = (string)value;
}) ]);
    }
}
