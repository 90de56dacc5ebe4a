/*
 * Registers the nested GetResetsChatCommandPlugIn.Arguments type at module load with one string
 * property, CharacterName, carrying a value reference and no alias.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class GetResetsChatCommandPlugInArgumentsRegistration {
    /// <summary>
    /// Module initializer: the runtime invokes it once, with no explicit caller.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // The setter casts its first parameter to GetResetsChatCommandPlugIn.Arguments and assigns
        // the string value. No ArgumentAttribute, valid-value list or range is given.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.GetResetsChatCommandPlugIn.Arguments), [ new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArgumentProperty("CharacterName", typeof(string), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@CharacterName), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.GetResetsChatCommandPlugIn.Arguments)ap).CharacterName = (string)value;
}) ]);
    }
}
