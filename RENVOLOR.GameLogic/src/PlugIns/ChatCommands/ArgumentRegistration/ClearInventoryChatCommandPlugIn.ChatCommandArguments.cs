/*
 * Registers the nested ClearInventoryChatCommandPlugIn.Arguments type at module load with one
 * string property, CharacterName. It has a value reference but no alias.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class ClearInventoryChatCommandPlugInArgumentsRegistration {
    /// <summary>
    /// Module initializer invoked once by the runtime, with no explicit caller.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // argumentDefinition is null here, so no ArgumentAttribute is supplied. Only the
        // CharacterName value reference describes the property, and the setter stores the string
        // as given.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ClearInventoryChatCommandPlugIn.Arguments), [ new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArgumentProperty("CharacterName", typeof(string), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@CharacterName), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ClearInventoryChatCommandPlugIn.Arguments)ap).CharacterName = (string)value;
}) ]);
    }
}
