/*
 * Registers CoordinatesCommandArgs at module load with two byte properties, X and Y. They
 * reference MapCoordinateX and MapCoordinateY and use the aliases x and y.
 */
namespace RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentRegistration ;

[global::System.CodeDom.Compiler.GeneratedCode("RENVOLOR.SourceGenerators", "1.0")]
internal static class CoordinatesCommandArgsRegistration {
    /// <summary>
    /// Run once by the runtime as a module initializer, before other code in the assembly.
    /// </summary>
    [global::System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Initialize() {
        // Both ArgumentAttributes pass the flag true, unlike the false used in several other
        // registrations. Each setter unboxes to byte, so a boxed int 200 throws
        // InvalidCastException even though 200 fits in a byte.
        global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandArguments.Register(typeof(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.CoordinatesCommandArgs), [ new("X", typeof(byte), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("x", true), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@MapCoordinateX), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.CoordinatesCommandArgs)ap).X = (byte)value;
}), new("Y", typeof(byte), argumentDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ArgumentAttribute("y", true), validValuesDefinition: null, valueRangeDefinition: null, valueReferenceDefinition: new global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ValueReferenceAttribute(global::RENVOLOR.GameLogic.PlugIns.ChatCommands.ChatCommandValueReference.@MapCoordinateY), setterDelegate: static (ap, value) => {
((global::RENVOLOR.GameLogic.PlugIns.ChatCommands.Arguments.CoordinatesCommandArgs)ap).Y = (byte)value;
}) ]);
    }
}
