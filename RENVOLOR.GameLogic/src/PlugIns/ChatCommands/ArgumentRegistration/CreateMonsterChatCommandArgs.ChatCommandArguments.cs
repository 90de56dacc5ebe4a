/*
 * Registers CreateMonsterChatCommandArgs at module load with two properties. MonsterNumber is a
 * short with the MonsterNumber value reference, and IsIntelligent is a bool.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class CreateMonsterChatCommandArgsRegistration {
    /// <summary>
    /// The runtime calls this module initializer once, so no caller is needed.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // MonsterNumber is built with the alias number alone. IsIntelligent uses the alias
        // intelligence with the flag false. Each setter needs the exact boxed type, short or bool,
        // and throws InvalidCastException for an int or a string.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.CreateMonsterChatCommandArgs), [ new("MonsterNumber", typeof(short), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("number"), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@MonsterNumber), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.CreateMonsterChatCommandArgs)ap).MonsterNumber = (short)value;
}), new("IsIntelligent", typeof(bool), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("intelligence", false), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.CreateMonsterChatCommandArgs)ap).IsIntelligent = (bool)value;
}) ]);
    }
}
