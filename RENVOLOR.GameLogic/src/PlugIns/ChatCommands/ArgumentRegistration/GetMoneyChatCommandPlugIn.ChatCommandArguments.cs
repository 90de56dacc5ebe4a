/*
 * Registers the nested GetMoneyChatCommandPlugIn.Arguments type at module load with one string
 * property, CharacterName, which has a value reference but no alias.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class GetMoneyChatCommandPlugInArgumentsRegistration {
    /// <summary>
    /// Runs once as the module initializer, before other code in the assembly executes.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // Only the CharacterName value reference is supplied. The setter stores a null string as
        // null and throws InvalidCastException for a non-string value.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.GetMoneyChatCommandPlugIn.Arguments), [ new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArgumentProperty("CharacterName", typeof(string), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@CharacterName), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.GetMoneyChatCommandPlugIn.Arguments)ap).CharacterName = (string)value;
}) ]);
    }
}
