/*
 * Registers ChatUnbanCharChatCommandArgs at module load with a single string property,
 * CharacterName. It uses the alias characterName and the CharacterName value reference.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class ChatUnbanCharChatCommandArgsRegistration {
    /// <summary>
    /// The runtime calls this module initializer once, before other code in the assembly runs.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // This alias is characterName, not the shorter char used by other character arguments. The
        // setter casts the target to ChatUnbanCharChatCommandArgs.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.ChatUnbanCharChatCommandArgs), [ new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArgumentProperty("CharacterName", typeof(string), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("characterName"), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@CharacterName), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.ChatUnbanCharChatCommandArgs)ap).CharacterName = (string)value;
}) ]);
    }
}
