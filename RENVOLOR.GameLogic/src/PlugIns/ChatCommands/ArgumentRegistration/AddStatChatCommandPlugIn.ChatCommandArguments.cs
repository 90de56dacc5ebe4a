/*
 * Registers the nested AddStatChatCommandPlugIn.Arguments type at module load with two properties.
 * StatType is a string limited to five listed values, and Amount is a ushort.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class AddStatChatCommandPlugInArgumentsRegistration {
    /// <summary>
    /// Executed once by the runtime as a module initializer, before other code in the assembly
    /// runs.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // The ValidValuesAttribute list holds str, agi, vit, ene and cmd exactly as written.
        // Neither entry has an ArgumentAttribute, and Amount's setter must receive a boxed ushort,
        // not an int.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.AddStatChatCommandPlugIn.Arguments), [ new("StatType", typeof(string), argumentDefinition: null, validValuesDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValidValuesAttribute(new string[] { @"str", @"agi", @"vit", @"ene", @"cmd"}), valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.AddStatChatCommandPlugIn.Arguments)ap).StatType = (string)value;
}), new("Amount", typeof(ushort), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.AddStatChatCommandPlugIn.Arguments)ap).Amount = (ushort)value;
}) ]);
    }
}
