/*
 * Registers AccountSafetyChatCommandArgs with ChatCommandArguments when the assembly loads. It
 * describes two string properties, Value and Pin, and gives each a stored setter that writes a
 * boxed value onto an instance.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class AccountSafetyChatCommandArgsRegistration {
    /// <summary>
    /// The runtime calls this parameterless static method once, before other code in the assembly
    /// executes.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // Both entries carry an ArgumentAttribute with the flag false and the aliases value and
        // pin. A null value passes through the string cast unchanged. Any non-string boxed value
        // makes the setter throw InvalidCastException.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.AccountSafetyChatCommandArgs), [ new("Value", typeof(string), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("value", false), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.AccountSafetyChatCommandArgs)ap).Value = (string)value;
}), new("Pin", typeof(string), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("pin", false), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.AccountSafetyChatCommandArgs)ap).Pin = (string)value;
}) ]);
    }
}
