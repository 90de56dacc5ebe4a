/*
 * Registers the nested GetLevelChatCommandPlugIn.Arguments type at module load with one string
 * property, CharacterName. It has a value reference and no alias.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class GetLevelChatCommandPlugInArgumentsRegistration {
    /// <summary>
    /// The runtime runs this once as a module initializer, before other code in the assembly.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // No ArgumentAttribute is given here (argumentDefinition is null), only the CharacterName
        // value reference. The setter casts the target to the nested Arguments class.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.GetLevelChatCommandPlugIn.Arguments), [ new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArgumentProperty("CharacterName", typeof(string), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@CharacterName), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.GetLevelChatCommandPlugIn.Arguments)ap).CharacterName = (string)value;
}) ]);
    }
}
