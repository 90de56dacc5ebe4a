/*
 * Registers DiscordChatCommandArgs at module load with two string properties, Action and Type.
 * Each is limited by its own list of valid values and has no value reference.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class DiscordChatCommandArgsRegistration {
    /// <summary>
    /// Module initializer: invoked once by the runtime with no explicit caller.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // Action lists link, unlink and notify, and Type lists login, letter and friend. Both
        // carry the flag false, and the two lists do not overlap, so no single string is valid for
        // both.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.DiscordChatCommandArgs), [ new("Action", typeof(string), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("action", false), validValuesDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValidValuesAttribute(new string[] { @"link", @"unlink", @"notify"}), valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.DiscordChatCommandArgs)ap).Action = (string)value;
}), new("Type", typeof(string), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("type", false), validValuesDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValidValuesAttribute(new string[] { @"login", @"letter", @"friend"}), valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.DiscordChatCommandArgs)ap).Type = (string)value;
}) ]);
    }
}
