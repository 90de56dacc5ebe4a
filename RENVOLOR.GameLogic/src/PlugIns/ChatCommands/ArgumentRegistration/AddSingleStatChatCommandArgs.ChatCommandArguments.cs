/*
 * Registers AddSingleStatChatCommandArgs at module load with one ushort property, Amount, which
 * has no alias, allowed-value list, range or value reference.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class AddSingleStatChatCommandArgsRegistration {
    /// <summary>
    /// Runs once through the runtime's module-initializer hook, so nothing has to call it.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // Unboxing needs an exact ushort: a boxed int 10 makes the setter throw
        // InvalidCastException, and a null makes it throw NullReferenceException.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.AddSingleStatChatCommandArgs), [ new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArgumentProperty("Amount", typeof(ushort), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.AddSingleStatChatCommandArgs)ap).Amount = (ushort)value;
}) ]);
    }
}
