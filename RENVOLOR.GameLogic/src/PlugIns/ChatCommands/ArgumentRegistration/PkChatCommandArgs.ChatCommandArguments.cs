/*
 * Registers PkChatCommandArgs at module load with three properties. CharacterName is a string with
 * the char alias and the CharacterName value reference. Level and Count are ints: Level is limited
 * to a list of valid values, and Count is limited by a range.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class PkChatCommandArgsRegistration {
    /// <summary>
    /// The runtime calls this module initializer once, so no code has to call it.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // Level, aliased pk_lvl, lists 1, 2 and 3 as strings even though the property is an int.
        // Count, aliased pk_count, uses the inclusive RangeAttribute(1, 2147483647), so 0 falls
        // outside and 1 falls inside. Both int setters need a boxed int, and a null throws
        // NullReferenceException.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.PkChatCommandArgs), [ new("CharacterName", typeof(string), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("char"), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@CharacterName), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.PkChatCommandArgs)ap).CharacterName = (string)value;
}), new("Level", typeof(int), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("pk_lvl"), validValuesDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValidValuesAttribute(new string[] { @"1", @"2", @"3"}), valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.PkChatCommandArgs)ap).Level = (int)value;
}), new("Count", typeof(int), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("pk_count"), validValuesDefinition: null, valueRangeDefinition: new global::System.ComponentModel.DataAnnotations.RangeAttribute(1, 2147483647), valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.PkChatCommandArgs)ap).Count = (int)value;
}) ]);
    }
}
