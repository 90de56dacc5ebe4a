/*
 * Registers the nested GetLevelUpPointsChatCommandPlugIn.Arguments type at module load with one
 * string property, CharacterName, described only by a value reference.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class GetLevelUpPointsChatCommandPlugInArgumentsRegistration {
    /// <summary>
    /// Invoked once by the runtime through ModuleInitializer, with no explicit caller.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // The setter throws InvalidCastException if its first parameter is not
        // GetLevelUpPointsChatCommandPlugIn.Arguments, or if the value is not a string. A null
        // value is stored.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.GetLevelUpPointsChatCommandPlugIn.Arguments), [ new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArgumentProperty("CharacterName", typeof(string), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@CharacterName), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.GetLevelUpPointsChatCommandPlugIn.Arguments)ap).CharacterName = (string)value;
}) ]);
    }
}
