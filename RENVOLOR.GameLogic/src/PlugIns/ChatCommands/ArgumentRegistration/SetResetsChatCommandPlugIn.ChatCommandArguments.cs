/*
 * Registers the nested SetResetsChatCommandPlugIn.Arguments type at module load with two
 * properties: an int Resets with a range limit and a string CharacterName with the CharacterName
 * value reference.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class SetResetsChatCommandPlugInArgumentsRegistration {
    /// <summary>
    /// Module initializer executed once by the runtime, with no explicit caller.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // Resets uses the inclusive RangeAttribute(0, 2147483647), so 0 falls inside and -1
        // outside. The setter unboxes to int and throws InvalidCastException for a boxed long or
        // short.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.SetResetsChatCommandPlugIn.Arguments), [ new("Resets", typeof(int), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: new global::System.ComponentModel.DataAnnotations.RangeAttribute(0, 2147483647), valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.SetResetsChatCommandPlugIn.Arguments)ap).Resets = (int)value;
}), new("CharacterName", typeof(string), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@CharacterName), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.SetResetsChatCommandPlugIn.Arguments)ap).CharacterName = (string)value;
}) ]);
    }
}
