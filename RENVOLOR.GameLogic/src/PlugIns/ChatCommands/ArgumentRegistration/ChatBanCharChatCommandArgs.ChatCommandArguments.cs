/*
 * Registers ChatBanCharChatCommandArgs at module load with two properties: a CharacterName string
 * and a DurationMinutes int. Only the int carries a range limit.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class ChatBanCharChatCommandArgsRegistration {
    /// <summary>
    /// Runs once through the runtime's module-initializer mechanism, so no code has to call it.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // DurationMinutes gets RangeAttribute(1, 2147483647), whose bounds are inclusive. So 0 and
        // any negative count fall outside it, while 1 and int.MaxValue fall inside. Its setter
        // needs a boxed int, and a null makes it throw NullReferenceException.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.ChatBanCharChatCommandArgs), [ new("CharacterName", typeof(string), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("characterName"), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@CharacterName), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.ChatBanCharChatCommandArgs)ap).CharacterName = (string)value;
}), new("DurationMinutes", typeof(int), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("durationMinutes"), validValuesDefinition: null, valueRangeDefinition: new global::System.ComponentModel.DataAnnotations.RangeAttribute(1, 2147483647), valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.ChatBanCharChatCommandArgs)ap).DurationMinutes = (int)value;
}) ]);
    }
}
