/*
 * Registers MoveChatCommandArgs at module load with four properties: Target, MapIdOrName, X and Y.
 * Target is a plain string, MapIdOrName is a string tied to the Map value reference, and X and Y
 * are bytes tied to MapCoordinateX and MapCoordinateY. The entries are passed in that order.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class MoveChatCommandArgsRegistration {
    /// <summary>
    /// Called once by the runtime as the module initializer, before other assembly code runs.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // Target is built with its alias alone. MapIdOrName, X and Y pass the flag false, and
        // Target has no value reference. The byte setters for X and Y need an exact boxed byte, so
        // a boxed int 50 throws InvalidCastException, and a null throws NullReferenceException.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.MoveChatCommandArgs), [ new("Target", typeof(string), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("target"), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: null, setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.MoveChatCommandArgs)ap).Target = (string)value;
}), new("MapIdOrName", typeof(string), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("mapIdOrName", false), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@Map), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.MoveChatCommandArgs)ap).MapIdOrName = (string)value;
}), new("X", typeof(byte), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("x", false), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@MapCoordinateX), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.MoveChatCommandArgs)ap).X = (byte)value;
}), new("Y", typeof(byte), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("y", false), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@MapCoordinateY), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.MoveChatCommandArgs)ap).Y = (byte)value;
}) ]);
    }
}
