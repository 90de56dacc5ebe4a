/*
 * Registers ChangeLanguageChatCommandArgs at module load. It describes one string property,
 * IsoLanguageCode, with the alias isoCode and the LanguageIsoCode value reference.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class ChangeLanguageChatCommandArgsRegistration {
    /// <summary>
    /// Module initializer: run once by the runtime before other code in the assembly, with no
    /// explicit caller.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // The property name IsoLanguageCode and the reference name LanguageIsoCode differ in word
        // order. Both are used as written, and a non-string value makes the setter throw
        // InvalidCastException.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.ChangeLanguageChatCommandArgs), [ new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArgumentProperty("IsoLanguageCode", typeof(string), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("isoCode"), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@LanguageIsoCode), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.ChangeLanguageChatCommandArgs)ap).IsoLanguageCode = (string)value;
}) ]);
    }
}
