/*
 * Registers MarriageChatCommandArgs from the Marriage namespace at module load with two string
 * properties, Target and Value. Both use the flag false and carry no further constraints.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class MarriageChatCommandArgsRegistration {
    /// <summary>
    /// The runtime runs this module initializer once, so no caller is needed.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // The aliases are target and value, with no valid-value lists or value references. Each
        // setter stores its string as given, including null.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.Marriage.MarriageChatCommandArgs), [ new("Target", typeof(string), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("target", false), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.Marriage.MarriageChatCommandArgs)ap).Target = (string)value;
}), new("Value", typeof(string), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("value", false), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.Marriage.MarriageChatCommandArgs)ap).Value = (string)value;
}) ]);
    }
}
