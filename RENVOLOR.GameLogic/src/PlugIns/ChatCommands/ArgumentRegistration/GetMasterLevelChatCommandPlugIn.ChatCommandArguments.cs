/*
 * Registers the nested GetMasterLevelChatCommandPlugIn.Arguments type at module load with one
 * string property, CharacterName, which carries a value reference and no alias.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class GetMasterLevelChatCommandPlugInArgumentsRegistration {
    /// <summary>
    /// Module initializer run once by the runtime before other assembly code.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // argumentDefinition, validValuesDefinition and valueRangeDefinition are all null. The
        // CharacterName value reference is the only constraint given for the property.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.GetMasterLevelChatCommandPlugIn.Arguments), [ new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArgumentProperty("CharacterName", typeof(string), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@CharacterName), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.GetMasterLevelChatCommandPlugIn.Arguments)ap).CharacterName = (string)value;
}) ]);
    }
}
