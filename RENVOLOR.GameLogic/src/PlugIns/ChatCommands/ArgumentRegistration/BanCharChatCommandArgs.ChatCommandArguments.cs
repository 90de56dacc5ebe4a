/*
 * Registers BanCharChatCommandArgs at module load with a single string property, CharacterName. It
 * uses the alias char and the CharacterName value reference.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class BanCharChatCommandArgsRegistration {
    /// <summary>
    /// The runtime invokes this once as the module initializer, so the description exists before
    /// other assembly code runs.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // The static lambda captures nothing. It casts the target to BanCharChatCommandArgs and
        // the value to string, and a null value is assigned as null.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.BanCharChatCommandArgs), [ new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArgumentProperty("CharacterName", typeof(string), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("char"), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@CharacterName), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.BanCharChatCommandArgs)ap).CharacterName = (string)value;
}) ]);
    }
}
