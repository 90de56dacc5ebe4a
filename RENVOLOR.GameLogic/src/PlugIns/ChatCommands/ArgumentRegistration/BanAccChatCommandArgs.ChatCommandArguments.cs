/*
 * Registers BanAccChatCommandArgs at module load with one string property, AccountName. It uses
 * the alias acc and the AccountName value reference.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

/// <summary>
/// GeneratedCode marks this class as tool-produced by RENVOLOR.SourceGenerators, which analyzers
/// and coverage tools use to tell it apart from hand-written code.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class BanAccChatCommandArgsRegistration {
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // The ArgumentAttribute here is built from the alias alone, not the two-argument form. The
        // setter casts its first parameter to BanAccChatCommandArgs, so any other instance type
        // throws InvalidCastException.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.BanAccChatCommandArgs), [ new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArgumentProperty("AccountName", typeof(string), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("acc"), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@AccountName), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.BanAccChatCommandArgs)ap).AccountName = (string)value;
}) ]);
    }
}
