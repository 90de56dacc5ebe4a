/*
 * Registers the nested GetMasterLevelUpPointsChatCommandPlugIn.Arguments type at module load with
 * a single string property, CharacterName, and its value reference.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class GetMasterLevelUpPointsChatCommandPlugInArgumentsRegistration {
    /// <summary>
    /// The runtime calls this module initializer once, so registration needs no caller.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // The static setter captures nothing. It writes the unboxed string onto the nested
        // Arguments instance, and a wrong instance type throws InvalidCastException.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.GetMasterLevelUpPointsChatCommandPlugIn.Arguments), [ new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArgumentProperty("CharacterName", typeof(string), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@CharacterName), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.GetMasterLevelUpPointsChatCommandPlugIn.Arguments)ap).CharacterName = (string)value;
}) ]);
    }
}
