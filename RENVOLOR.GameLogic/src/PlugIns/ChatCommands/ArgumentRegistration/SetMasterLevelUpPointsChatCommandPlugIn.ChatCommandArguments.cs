/*
 * Registers the nested SetMasterLevelUpPointsChatCommandPlugIn.Arguments type at module load with
 * two properties: an int MasterLevelUpPoints followed by a string CharacterName that has the
 * CharacterName value reference.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class SetMasterLevelUpPointsChatCommandPlugInArgumentsRegistration {
    /// <summary>
    /// Run once by the runtime as a module initializer, so no caller is needed.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // MasterLevelUpPoints has no RangeAttribute, so negative values are not excluded by this
        // description. Its setter requires an exact boxed int, and a null makes it throw
        // NullReferenceException.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.SetMasterLevelUpPointsChatCommandPlugIn.Arguments), [ new("MasterLevelUpPoints", typeof(int), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.SetMasterLevelUpPointsChatCommandPlugIn.Arguments)ap).MasterLevelUpPoints = (int)value;
}), new("CharacterName", typeof(string), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@CharacterName), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.SetMasterLevelUpPointsChatCommandPlugIn.Arguments)ap).CharacterName = (string)value;
}) ]);
    }
}
