/*
 * Registers the nested GetStatChatCommandPlugIn.Arguments type at module load with two string
 * properties. StatType is restricted to five listed values, and CharacterName carries a value
 * reference.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class GetStatChatCommandPlugInArgumentsRegistration {
    /// <summary>
    /// The runtime calls this module initializer once, before other code in the assembly.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // StatType uses the same five values as the add and set stat registrations: str, agi, vit,
        // ene and cmd. Neither property has an ArgumentAttribute, and both setters cast to string,
        // so a null is stored unchanged.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.GetStatChatCommandPlugIn.Arguments), [ new("StatType", typeof(string), argumentDefinition: null, validValuesDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValidValuesAttribute(new string[] { @"str", @"agi", @"vit", @"ene", @"cmd"}), valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.GetStatChatCommandPlugIn.Arguments)ap).StatType = (string)value;
}), new("CharacterName", typeof(string), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@CharacterName), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.GetStatChatCommandPlugIn.Arguments)ap).CharacterName = (string)value;
}) ]);
    }
}
