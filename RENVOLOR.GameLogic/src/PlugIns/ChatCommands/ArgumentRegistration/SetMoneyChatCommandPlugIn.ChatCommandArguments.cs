/*
 * Registers the nested SetMoneyChatCommandPlugIn.Arguments type at module load with two
 * properties. Amount is an int with a range limit, and CharacterName is a string with the
 * CharacterName value reference.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class SetMoneyChatCommandPlugInArgumentsRegistration {
    /// <summary>
    /// The runtime invokes this module initializer once, before other code in the assembly.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // Amount uses the inclusive RangeAttribute(0, 2147483647). So 0 and int.MaxValue fall
        // inside and -1 falls outside, which differs from the lower bound of 1 used for the ban
        // duration and the pk count. The setter needs a boxed int.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.SetMoneyChatCommandPlugIn.Arguments), [ new("Amount", typeof(int), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: new global::System.ComponentModel.DataAnnotations.RangeAttribute(0, 2147483647), valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.SetMoneyChatCommandPlugIn.Arguments)ap).Amount = (int)value;
}), new("CharacterName", typeof(string), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@CharacterName), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.SetMoneyChatCommandPlugIn.Arguments)ap).CharacterName = (string)value;
}) ]);
    }
}
