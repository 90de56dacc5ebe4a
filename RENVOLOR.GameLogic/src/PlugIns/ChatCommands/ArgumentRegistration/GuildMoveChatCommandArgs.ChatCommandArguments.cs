/*
 * Registers GuildMoveChatCommandArgs at module load with four properties, in this order:
 * GuildName, MapIdOrName, X and Y. GuildName and MapIdOrName are strings tied to the GuildName and
 * Map value references. X and Y are bytes tied to MapCoordinateX and MapCoordinateY. The entries
 * keep this order inside the collection passed to Register.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class GuildMoveChatCommandArgsRegistration {
    /// <summary>
    /// The runtime invokes this module initializer once, so no code has to call it.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // GuildName and MapIdOrName are built with an alias alone, while X and Y pass the flag
        // false. MapIdOrName is typed as string, so its setter accepts text only, and a boxed
        // number throws InvalidCastException. The X and Y setters need an exact boxed byte, so an
        // int 100 throws even though 100 fits in a byte.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.GuildMoveChatCommandArgs), [ new("GuildName", typeof(string), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("guild"), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@GuildName), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.GuildMoveChatCommandArgs)ap).GuildName = (string)value;
}), new("MapIdOrName", typeof(string), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("mapIdOrName"), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@Map), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.GuildMoveChatCommandArgs)ap).MapIdOrName = (string)value;
}), new("X", typeof(byte), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("x", false), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@MapCoordinateX), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.GuildMoveChatCommandArgs)ap).X = (byte)value;
}), new("Y", typeof(byte), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("y", false), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@MapCoordinateY), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.GuildMoveChatCommandArgs)ap).Y = (byte)value;
}) ]);
    }
}
