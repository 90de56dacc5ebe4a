/*
 * Registers ShopPriceChatCommandArgs at module load with three properties, in this order: Slot and
 * Amount as ints, and Currency as a string. Each uses a lower-case alias and the flag false.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class ShopPriceChatCommandArgsRegistration {
    /// <summary>
    /// Run once by the runtime as a module initializer, with no explicit caller.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // None of the three has a range, valid-value list or value reference, so a negative Slot
        // or Amount is not limited by this description. The int setters need a boxed int and throw
        // NullReferenceException on null. Currency stores any string, including null.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.ShopPriceChatCommandArgs), [ new("Slot", typeof(int), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("slot", false), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.ShopPriceChatCommandArgs)ap).Slot = (int)value;
}), new("Amount", typeof(int), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("amount", false), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.ShopPriceChatCommandArgs)ap).Amount = (int)value;
}), new("Currency", typeof(string), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("currency", false), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.ShopPriceChatCommandArgs)ap).Currency = (string)value;
}) ]);
    }
}
