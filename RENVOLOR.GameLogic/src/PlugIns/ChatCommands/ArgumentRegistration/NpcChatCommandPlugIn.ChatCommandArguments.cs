/*
 * Registers the nested NpcChatCommandPlugIn.Arguments type at module load with one string
 * property, NpcId.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class NpcChatCommandPlugInArgumentsRegistration {
    /// <summary>
    /// Module initializer run once by the runtime before other code in the assembly.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // NpcId gets no ArgumentAttribute, valid-value list, range or value reference. The setter
        // stores any string, including null.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.NpcChatCommandPlugIn.Arguments), [ new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArgumentProperty("NpcId", typeof(string), argumentDefinition: null, validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.NpcChatCommandPlugIn.Arguments)ap).NpcId = (string)value;
}) ]);
    }
}
