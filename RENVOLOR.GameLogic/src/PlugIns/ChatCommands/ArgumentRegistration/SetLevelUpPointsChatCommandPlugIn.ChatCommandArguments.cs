/*
 * Registers the nested SetLevelUpPointsChatCommandPlugIn.Arguments type at module load with two
 * properties: an int LevelUpPoints followed by a string CharacterName with the CharacterName value
 * reference.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class SetLevelUpPointsChatCommandPlugInArgumentsRegistration {
    /// <summary>
    /// Module initializer: run once by the runtime before other assembly code executes.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // LevelUpPoints carries no RangeAttribute, unlike the money and resets registrations, so
        // negative counts are not excluded here. Its setter throws InvalidCastException for a
        // non-int boxed value and NullReferenceException for null.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.SetLevelUpPointsChatCommandPlugIn.Arguments), [ new("LevelUpPoints", typeof(int), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.SetLevelUpPointsChatCommandPlugIn.Arguments)ap).LevelUpPoints = (int)value;
}), new("CharacterName", typeof(string), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@CharacterName), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.SetLevelUpPointsChatCommandPlugIn.Arguments)ap).CharacterName = (string)value;
}) ]);
    }
}
