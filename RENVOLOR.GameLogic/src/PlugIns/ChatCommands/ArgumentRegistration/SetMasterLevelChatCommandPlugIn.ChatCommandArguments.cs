/*
 * Registers the nested SetMasterLevelChatCommandPlugIn.Arguments type at module load with two
 * properties: an int MasterLevel followed by a string CharacterName tied to the CharacterName
 * value reference.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class SetMasterLevelChatCommandPlugInArgumentsRegistration {
    /// <summary>
    /// The runtime calls this module initializer once, before other code in the assembly.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // MasterLevel has no alias, allowed-value list or range, so this description does not
        // limit it beyond the int type. Its setter unboxes to int, so a boxed short 3 throws
        // InvalidCastException.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.SetMasterLevelChatCommandPlugIn.Arguments), [ new("MasterLevel", typeof(int), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.SetMasterLevelChatCommandPlugIn.Arguments)ap).MasterLevel = (int)value;
}), new("CharacterName", typeof(string), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@CharacterName), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.SetMasterLevelChatCommandPlugIn.Arguments)ap).CharacterName = (string)value;
}) ]);
    }
}
