/*
 * Registers the nested SetStatChatCommandPlugIn.Arguments type at module load with three
 * properties, in order: StatType, Amount and CharacterName. StatType is limited to five strings,
 * Amount is a ushort, and CharacterName is a string with the CharacterName value reference. None
 * of them has an ArgumentAttribute.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class SetStatChatCommandPlugInArgumentsRegistration {
    /// <summary>
    /// The runtime calls this module initializer once, before other code in the assembly runs.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // StatType allows str, agi, vit, ene and cmd, the same list as the add and get stat
        // registrations. Amount is a ushort, so its setter needs an exact boxed ushort, and a
        // boxed int 100 throws InvalidCastException. No range is set beyond the ushort limits of 0
        // to 65535.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.SetStatChatCommandPlugIn.Arguments), [ new("StatType", typeof(string), argumentDefinition: null, validValuesDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValidValuesAttribute(new string[] { @"str", @"agi", @"vit", @"ene", @"cmd"}), valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.SetStatChatCommandPlugIn.Arguments)ap).StatType = (string)value;
}), new("Amount", typeof(ushort), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.SetStatChatCommandPlugIn.Arguments)ap).Amount = (ushort)value;
}), new("CharacterName", typeof(string), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@CharacterName), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.SetStatChatCommandPlugIn.Arguments)ap).CharacterName = (string)value;
}) ]);
    }
}
