/*
 * Registers the nested SetLevelChatCommandPlugIn.Arguments type at module load with two properties
 * in order: an int Level and a string CharacterName. CharacterName carries the CharacterName value
 * reference.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class SetLevelChatCommandPlugInArgumentsRegistration {
    /// <summary>
    /// The runtime invokes this module initializer once, with no explicit caller.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // Level has no ArgumentAttribute, valid-value list or range, so a value such as -5 is not
        // limited by this description. Its setter needs a boxed int, so a boxed long throws
        // InvalidCastException.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.SetLevelChatCommandPlugIn.Arguments), [ new("Level", typeof(int), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.SetLevelChatCommandPlugIn.Arguments)ap).Level = (int)value;
}), new("CharacterName", typeof(string), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@CharacterName), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.SetLevelChatCommandPlugIn.Arguments)ap).CharacterName = (string)value;
}) ]);
    }
}
